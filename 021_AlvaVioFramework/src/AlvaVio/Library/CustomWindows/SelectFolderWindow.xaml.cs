/*
 * Folder-picking dialog that passes its selection through to the FolderTree element and reports
 * acceptance or rejection through DialogResult, which the caller reads after ShowDialog returns.
 */
namespace AlvaVio.Library.CustomWindows;
using System.IO;
using System.Windows;
using System.Windows.Controls;

/// <summary>
/// Логика взаимодействия для SelectFolderWindow.xaml
/// </summary>
public partial class SelectFolderWindow : Window
{
    public SelectFolderWindow()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Reads and writes go straight to FolderTree, so the window keeps no copy of the path.
    /// </summary>
    public DirectoryInfo CurrentlySelectedPath
    {
        get { return FolderTree.CurrentlySelectedPath; }
        set { FolderTree.CurrentlySelectedPath = value; }
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
        this.DialogResult = true; this.Close();
    }

    private void Button_Click_1(object sender, RoutedEventArgs e)
    {
        this.DialogResult = false; this.Close();
    }
}
