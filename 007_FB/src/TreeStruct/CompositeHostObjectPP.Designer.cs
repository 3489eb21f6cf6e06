namespace FB.TreeStruct
{
    partial class CompositeHostObjectPP
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.PropertyGrid propertyGrid;

        /// <summary>
        /// Экземпляр, свойства которого показывает страница.
        /// </summary>
        private ItemInstance _instance;
    }
}
