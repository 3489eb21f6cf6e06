/*
 * Holds two project types as public static fields. Init looks each one up by name through
 * GetProjectType and overwrites any earlier value; no member of this class is lazily loaded.
 */
using System.Linq;
using System.Reflection;
using AlvaVio.Framework.Core.DataModel.Types;

namespace AlvaVio.Framework.Core.Common
{
    public class CommonProjects
    {
        #region Projects

        public static ProjectType BaseLibraryProject;
        public static ProjectType BaseProject;

        #endregion

        #region implementation

        internal static void Init(TypesManager typesManager)
        {
            foreach (var field in
                      from field in typeof(CommonItems).GetFields(BindingFlags.NonPublic | BindingFlags.Static) 
                      where typeof (TypeBase).IsAssignableFrom(field.FieldType) select field)
            {
                field.SetValue(null, null);
            }

            // Both are assigned from the argument rather than from TypesManager.Instance, so they
            // follow whichever manager the caller passes.
            BaseLibraryProject = typesManager.GetProjectType("BaseLibraryProject");
            BaseProject = typesManager.GetProjectType("BaseProject");
        }

        #endregion
    }
}
