using System.Windows.Forms;


namespace AlvaVio.Library.Gui
{
    /// <summary>
    /// Класс, который является деревом выбора элементов с флажками.
    /// </summary>
    public class TreeViewHlp : TreeView
    {

        /// <summary>
        /// Переменная, хранящая элементы дерева
        /// </summary>
        private ITreeElement[] _elements;

        /// <summary>
        /// Контейнер компонентов.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Конструктор по умолчанию.
        /// Вызывает конструктор инициализации.
        /// </summary>
        public TreeViewHlp()
            : base()
        {
            // The components container must exist before the handler is attached so Dispose can
            // release it.
            InitializeComponent();

            // привязка обработчика событию после проверки
            AfterCheck += new TreeViewEventHandler(TreeViewHlp_AfterCheck);
        }

        /// <summary>
        /// Обработчик события "После проверки".
        /// Переносит отметку узла в элемент и присваивает её дочерним узлам.
        /// </summary>
        /// <param name="sender">Отправитель события (управляющий элемент)</param>
        /// <param name="e">Данные аргументов события, которое было вызвано</param>
        void TreeViewHlp_AfterCheck(object sender, TreeViewEventArgs e)
        {
            ((ITreeElement)e.Node.Tag).Check = e.Node.Checked;

            // A leaf node has no children, so only its element's Check is updated.
            if (e.Node.Nodes.Count > 0)
            {
                foreach (TreeNode node in e.Node.Nodes)
                {
                    // Setting Checked on a child raises AfterCheck again, so the state cascades
                    // down every level and each child's element is updated too.
                    node.Checked = e.Node.Checked;
                }
            }
        }


        /// <summary>
        /// Конструктор с параметром.
        /// Вызывает конструктор инициализации.
        /// </summary>
        /// <param name="container">Коллекция компонентов</param>
        public TreeViewHlp(System.ComponentModel.IContainer container)
        {
            // The control registers with the container before InitializeComponent, as
            // designer-generated code expects.
            container.Add(this);

            InitializeComponent();

            // привязка обработчика событию после проверки
            AfterCheck += new TreeViewEventHandler(TreeViewHlp_AfterCheck);
        }


        /// <summary>
        /// Возвращает массив элементов
        /// </summary>
        public ITreeElement[] Elements
        { 
            get 
            {
                return _elements;
            } 
            set 
            {
                // Null is ignored, keeping the previous elements and nodes; an empty array clears
                // the tree.
                if (value == null) return;
                _elements = value;
                // Old nodes are removed first so a repeated assignment does not duplicate the top
                // level.
                Nodes.Clear();
                foreach (var element in _elements)
                {
                    var node = new TreeNode();
                    FormNode(node, element);
                    Nodes.Add(node);
                }
            } 
        }

        /// <summary>
        /// Метод, формирующий дерево выбора из заданной коллекции. 
        /// </summary>
        /// <param name="node">Узел</param>
        /// <param name="element">Элемент</param>
        public void FormNode(TreeNode node, ITreeElement element)
        {
            // Tag holds the element so AfterCheck can write the check state back to it; every node
            // built here must carry an ITreeElement, or the handler's cast fails.
            node.Text = element.Name;
            node.Checked = element.Check;
            node.Tag = element;

            // Null Childs means a leaf; recursion depth follows the element nesting.
            if (element.Childs == null) return;

            foreach (var child in element.Childs)
            {
                var node2 = new TreeNode();
                FormNode(node2, child);
                node.Nodes.Add(node2);
            }
        }

		/// <summary>
		/// Освобождает занятые ресурсы.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Код, автоматически созданный конструктором Windows.Forms 

		/// <summary>
		/// Требуемый метод для поддержки конструктора - не изменяйте 
		/// содержимое этого метода с помощью редактора кода.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		#endregion
	}
}
