/*
 * Lazily builds one visual element for the service by asking the factory for an instance of the
 * class type held in the service config, then caches it. It reports each change of that element to
 * VisualElementCreated subscribers and through PropertyChanged. Reading VisualElement builds the
 * element on first access. SetVisualElement swaps in an element created elsewhere. Dispose marks
 * the service disposed, raises a final change to null, disposes the element if it implements
 * IDisposable, and drops the cached element and subscriber list; after that, VisualElement reads
 * as null.
 */
using System;
using System.ComponentModel;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Library;

namespace AlvaVio.Framework.Core.Services.Visual;

[ServiceDefinition(typeof(VisualCreatorServiceConfig), LoadOrder = 10)]
[ServiceRegisterType(typeof(VisualCreatorService))]
[DisplayName(@"Сервис представления")]
public class VisualCreatorService : VisualService, IDisposable, INotifyPropertyChanged
{
    private object? _visualElement;
    private string tmp_debug_id = "";
    private FastSmartWeakEvent<VisualEventHandler>? _visualElementCreated;
    /// <summary>
    /// The subscriber list is created on the first add, so while nobody has subscribed the raise
    /// calls below are skipped; a remove before any add does nothing.
    /// </summary>
    public event VisualEventHandler VisualElementCreated
    {
        add
        {
            if (_visualElementCreated == null)
            {
                _visualElementCreated = new FastSmartWeakEvent<VisualEventHandler>();
            }

            _visualElementCreated.Add(value);
        }
        remove
        {
            if (_visualElementCreated != null)
            {
                _visualElementCreated.Remove(value);
            }
        }
    }
    private VisualCreatorServiceConfig Config => (VisualCreatorServiceConfig)ServiceConfig;

    // Проверяет, создан ли представительный объект.
    public bool IsElementCreated => _visualElement is not null;

    public object? VisualElement => GetVisualElement();

    protected virtual object? GetVisualElement()
    {
        // After Dispose this returns null and never rebuilds the element.
        if (Disposed)
        {
            return null;
        }

        if (_visualElement == null)
        {
            // This is always null here because the branch only runs when nothing is cached; it is
            // passed as the event's old value.
            object? oldVisualElement = _visualElement;
            _visualElement = CreateVisualElement();

            // If creation fails or no class is configured, nothing is cached and the next read
            // tries again.
            if (_visualElement != null)
            {
                _visualElementCreated?.Raise(VisualInstance, new VisualEventArgs("VisualElement", oldVisualElement, _visualElement));
                NotifyPropertyChanged("VisualElement");
            }
        }
        return _visualElement;
    }

    // Создает экземпляр Визуала, готового к инициализации.
    public object? CreateVisualElement()
    {
        // Only GetVisualElement stores the result, so a direct call while nothing is cached
        // returns a new, uncached instance each time.
        if (_visualElement != null)
        {
            return _visualElement;
        }

        if (Config != null)
        {
            Type? visualClass = Config.VisualClass;
            try
            {
                if (visualClass != null)
                {
                    return ObjectFactory.CreateInstance(visualClass);
                }
            }
            catch (Exception exc)
            {
                // A failed construction is traced, and the method falls through to return null.
                TimedTrace.WriteException(false, exc);
            }
        }
        return null;
    }


    // Применяет созданный ранее элемент представления
    public void SetVisualElement(object? visual)
    {
        object? oldVisualElement = _visualElement;
        _visualElement = visual;

        // Subscribers are told even when visual is null, but PropertyChanged fires only for a
        // non-null element.
        if (_visualElementCreated != null)
        {
            _visualElementCreated.Raise(VisualInstance, new VisualEventArgs("VisualElement", oldVisualElement, _visualElement));
        }

        if (_visualElement is not null)
        {
            NotifyPropertyChanged("VisualElement");
        }
    }

    // Взаимодействие сервисов при закрытии документа.
    public void NotifyServicesOnCloseDocument()
    {
        if (_visualElementCreated != null)
        {
            // Reports the element going to null without clearing or disposing it.
            _visualElementCreated.Raise(VisualInstance, new VisualEventArgs("VisualElement", _visualElement, null));
        }
    }

    private void DisposeVisual(object? vis)
    {
    }

    // Освобождение всех ресурсов, занятых сервисом.
    public virtual void Dispose()
    {
        try
        {
            if (tmp_debug_id == "")
                tmp_debug_id = Guid.NewGuid().ToString("N");
            else
                tmp_debug_id = "duplicated dispose";

            // Защитная проверка для VisualCreatorService - предотвращение многократного освобождения
            if (Disposed)
            {
                return;
            }
            // Setting the flag before raising means a handler that reads VisualElement during the
            // event gets null rather than a rebuilt element.
            Disposed = true;
            if (_visualElementCreated != null && VisualInstance.ItemInstance != null)
            {
                _visualElementCreated.Raise(VisualInstance, new VisualEventArgs("VisualElement", _visualElement, null));
            }
            if (_visualElement != null && _visualElement is IDisposable visualDisposable)
            {
                visualDisposable.Dispose();
            }
            DisposeVisual(_visualElement);
            _visualElement = null;
            _visualElementCreated = null;
        }
        catch (Exception exc)
        {
            // An exception from a handler or from the element's own Dispose is traced and
            // swallowed, so the cleanup steps after the throwing one are skipped.
            TimedTrace.WriteException(exc);
        }
    }

    // Событие, генерируемое при изменении значений свойств класса.
    public event PropertyChangedEventHandler PropertyChanged;

    // Активирует событие PropertyChanged
    private void NotifyPropertyChanged(string name)
    {
        if (PropertyChanged != null)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
