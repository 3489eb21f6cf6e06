using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;

namespace AlvaVio.Framework.Core.Services.Project.UndoRedo.Action
{
  /// <summary>
  /// Правка текста: в позиции Offset удален RemovedText и вставлен InsertedText
  /// </summary>
  public class TextEditActionArgs
  {
    public TextEditActionArgs(int offset, string removedText, string insertedText)
    {
      Offset = offset;
      RemovedText = removedText ?? string.Empty;
      InsertedText = insertedText ?? string.Empty;
    }

    public int Offset { get; private set; }

    public string RemovedText { get; private set; }

    public string InsertedText { get; private set; }

    public bool IsInsertion
    {
      get { return RemovedText.Length == 0 && InsertedText.Length > 0; }
    }

    public bool IsDeletion
    {
      get { return InsertedText.Length == 0 && RemovedText.Length > 0; }
    }
  }

  /// <summary>
  /// Правка текстового свойства. Набор по одному символу подряд и удаление по одному символу
  /// (Delete на месте или Backspace назад) объединяются с предыдущей правкой в один шаг отката.
  /// </summary>
  public class TextEditAction : AbstractAction
  {
    private readonly long _itemId;
    private readonly PropertyType _propertyType;
    private readonly string _oldValue;
    private string _newValue;
    private TextEditActionArgs _args;

    /// <param name="args">правка</param>
    /// <param name="property">изменяемое свойство</param>
    /// <param name="newValue">текст после правки; текст до нее получается обратной правкой</param>
    public TextEditAction(TextEditActionArgs args, PropertyInstance property, string newValue)
    {
      _args = args;
      _itemId = property.Item.Id;
      _propertyType = property.PropertyType;
      _oldValue = newValue.Remove(args.Offset, args.InsertedText.Length).Insert(args.Offset, args.RemovedText);
      _newValue = newValue;
      NewText = newValue;
      AllowToMergeWithPrevious = true;
    }

    public TextEditActionArgs Args
    {
      get { return _args; }
    }

    public long ItemId
    {
      get { return _itemId; }
    }

    public PropertyType PropertyType
    {
      get { return _propertyType; }
    }

    /// <summary>
    /// Новый текст для записи в хранилище; хранилище сбрасывает его после записи
    /// </summary>
    public string NewText { get; set; }

    /// <summary>
    /// Текст до правки, восстановленный из нового текста
    /// </summary>
    public string GetOldText(string newText)
    {
      return newText.Remove(_args.Offset, _args.InsertedText.Length).Insert(_args.Offset, _args.RemovedText);
    }

    protected override void ExecuteCore(ExecutionContext context)
    {
      SetValue(context, _newValue);
    }

    protected override void UnExecuteCore(ExecutionContext context)
    {
      SetValue(context, _oldValue);
    }

    private void SetValue(ExecutionContext context, object value)
    {
      var item = context.Project.ItemById(_itemId, RequestMode.WaitRequest);
      var property = item.FindProperty(_propertyType, false);
      item.SetPropertyInternal(_propertyType, value, property != null ? property.ValueVersion + 1 : 0, false, false);
    }

    public override bool TryToMerge(ExecutionContext context, IAction followingAction)
    {
      var multi = followingAction as IMultiAction;
      var following = (multi != null && multi.Count == 1 ? multi[0] : followingAction) as TextEditAction;
      if (following == null || following._itemId != _itemId || following._propertyType != _propertyType)
        return false;
      var next = following._args;
      TextEditActionArgs merged = null;
      if (_args.IsInsertion && next.IsInsertion && next.InsertedText.Length == 1 && next.Offset == _args.Offset + _args.InsertedText.Length)
        merged = new TextEditActionArgs(_args.Offset, string.Empty, _args.InsertedText + next.InsertedText);
      else if (_args.IsDeletion && next.IsDeletion && next.RemovedText.Length == 1 && next.Offset == _args.Offset)
        merged = new TextEditActionArgs(_args.Offset, _args.RemovedText + next.RemovedText, string.Empty);
      else if (_args.IsDeletion && next.IsDeletion && next.RemovedText.Length == 1 && next.Offset + 1 == _args.Offset)
        merged = new TextEditActionArgs(next.Offset, next.RemovedText + _args.RemovedText, string.Empty);
      if (merged == null)
        return false;
      _args = merged;
      _newValue = following._newValue;
      NewText = following.NewText;
      return true;
    }
  }
}
