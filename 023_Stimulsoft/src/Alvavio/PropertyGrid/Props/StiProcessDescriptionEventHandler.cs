/*
 * Declares the handler signature that receives StiProcessDescriptionEventArgs.
 */
namespace Alvavio.PropertyGrid.Props
{
    public delegate void StiProcessDescriptionEventHandler(object sender, StiProcessDescriptionEventArgs e);
}
