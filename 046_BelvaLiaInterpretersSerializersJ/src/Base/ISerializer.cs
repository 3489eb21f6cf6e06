/*
 * IJsonSerializer writes a top-level renderable to a stream, and ISerializer returns an object for
 * a nested element to embed in its parent.
 */
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements;

namespace BelvaLia.Interpreters.Serializers.Json.Base
{
    public interface IJsonSerializer
    {
        void Serialize(IRenderable element, System.IO.StreamWriter writer);
    }

    internal interface ISerializer
    {
        object Serialize(IElement element);
    }
}
