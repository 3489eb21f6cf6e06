/*
 * Exposes a settable, renderable collection of server variable elements.
 */
namespace BelvaLia.Interpreters.Core.Elements.Base
{
    public interface IServerVariablesContainer
    {
        RenderableCollection<ServerVariableElement> ServerVariables { get; set; }
    }
}
