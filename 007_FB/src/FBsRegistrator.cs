/*
 * Reads descriptive attributes from a function block type once, in the constructor, and writes
 * them to or removes them from the type's CLSID key under HKEY_CLASSES_ROOT. Registering and
 * Unregistering are the entry points: each builds a registrator and calls AttributeWorkUp with the
 * matching flag. Registering sets the key's default value to the display name and stores image,
 * help and controller-code values in an Images subkey. Unregistering deletes that subkey and
 * leaves the CLSID key itself.
 */
using System;
using System.Reflection;
using Microsoft.Win32;
using AlvaVio.Library;
using AlvaVio.Library.Interop;
using FB.FBAttributes;

namespace FB
{
  /// <summary>
  /// Класс служит для регистрации и об. регистрации атрибутов ФБ.
  /// </summary>
  public class FBsRegistrator
  {
    private readonly Type _fbType;
    private readonly ImageFileAttribute _imageFileAttribute;
    private readonly HelpTopicAttribute _helpTopicAttribute;
    private readonly System.ComponentModel.DisplayNameAttribute _displayNameAttribute;
    private readonly ControllerCodeAttribute _controllerCodeAttribute;
    private readonly FBActionsAttribute _fbActionsAttribute;
    private readonly FBLibraryCategoryAttribute _fbLibraryCategoryAttribute;

    public FBsRegistrator(Type fbType)
    {
      _fbType   = fbType;
      // Each lookup returns null when the type lacks that attribute. Attribute.GetCustomAttribute
      // throws AmbiguousMatchException when several of the same attribute are applied.
      _imageFileAttribute = (ImageFileAttribute) Attribute.GetCustomAttribute(_fbType, typeof(ImageFileAttribute));
      _helpTopicAttribute = (HelpTopicAttribute)Attribute.GetCustomAttribute(_fbType, typeof(HelpTopicAttribute));
      _displayNameAttribute = (System.ComponentModel.DisplayNameAttribute) Attribute.GetCustomAttribute(_fbType, typeof(System.ComponentModel.DisplayNameAttribute));
      _controllerCodeAttribute = (ControllerCodeAttribute)Attribute.GetCustomAttribute(_fbType, typeof(ControllerCodeAttribute));
      _fbActionsAttribute = (FBActionsAttribute) Attribute.GetCustomAttribute(_fbType, typeof (FBActionsAttribute));
      _fbLibraryCategoryAttribute =
        (FBLibraryCategoryAttribute) Attribute.GetCustomAttribute(_fbType, typeof (FBLibraryCategoryAttribute));
    }
    public void AttributeWorkUp(bool registering)
    {
      // The GUID is formatted with braces ("B"), giving a path such as CLSID\{…}.
      string fbKeyName    = string.Format("CLSID\\{0}", _fbType.GUID.ToString("B"));
      string subKeyImages = string.Format("{0}\\Images", fbKeyName);

      if (registering == false)
      {
        // Passing false means a missing Images subkey does not throw.
        Registry.ClassesRoot.DeleteSubKey(subKeyImages, false);
        if (_fbLibraryCategoryAttribute != null)
        {
          UnRegistryFbLibraryCategory();
        }
      }
      else // registering == true
      {
        //Регистрируем русское имя ФБ
        if (_displayNameAttribute != null)
        {
          // OpenSubKey returns null when the CLSID key is absent, which would throw here, so the
          // type's COM registration must come first. Passing null as the name writes the key's
          // default value.
          Registry.ClassesRoot.OpenSubKey(fbKeyName,true).SetValue(null, _displayNameAttribute.DisplayName);
        }
        //Регистрируем разные атрибуты ФБ
        RegistryKey imageRegistryKey = Registry.ClassesRoot.CreateSubKey(subKeyImages);
        if (_imageFileAttribute != null)
        {
          imageRegistryKey.SetValue("ImageFile",     _imageFileAttribute.FullFileName);
        }
        if (_helpTopicAttribute != null)
        {
          imageRegistryKey.SetValue("HelpFile",      _helpTopicAttribute.FileName);
        }
        if (_helpTopicAttribute != null)
        {
          imageRegistryKey.SetValue("HelpID",        _helpTopicAttribute.TopicID);
        }
        if (_controllerCodeAttribute != null)
        {
          imageRegistryKey.SetValue("ControllerCode", _controllerCodeAttribute.Code);
        }
        if (_fbActionsAttribute != null)
        {
          // When FBActionsAttribute is present, the type is also registered in a component
          // category with a fixed ID.
          var ccr =new ComCategoryRegistrator(_fbType);
          ccr.RegisterCategory("1f1ab72c-796d-42bf-89bd-a0f76a088274");
        }
        if (_fbLibraryCategoryAttribute != null)
        {
          RegistryFbLibraryCategory();
        }
        
      
      }
    }
    private void UnRegistryFbLibraryCategory()
    {

    }

    private void RegistryFbLibraryCategory()
    {

    }

    public static void Registering(Type type)
    {
      FBsRegistrator fbRegistrator = new FBsRegistrator(type);
      fbRegistrator.AttributeWorkUp(true);
    }
    public static void Unregistering(Type type)
    {
      FBsRegistrator fbRegistrator = new FBsRegistrator(type);
      fbRegistrator.AttributeWorkUp(false);
    }
  }
}
