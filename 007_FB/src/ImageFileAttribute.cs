/*
 * Class-level attribute holding a file path that FBsRegistrator writes as the ImageFile registry
 * value.
 */
using System;

namespace FB
{
  [AttributeUsage(AttributeTargets.Class)]
  public class ImageFileAttribute : Attribute
  {
    private string _fullFileName;
    public ImageFileAttribute(string fullFileName)
    {
      _fullFileName = fullFileName;
    }
    public string FullFileName
    {
      get { return _fullFileName; }
    }
  }
}
