using System;

namespace AlvaVio.Framework.UI.Annotations {
  [Flags]
  public enum ImplicitUseKindFlags {
    /// <summary>
    /// Default combines bits 1, 2 and 4 to give 7, and leaves out
    /// InstantiatedNoFixedConstructorSignature (8).
    /// </summary>
    Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

    /// <summary>Only entity marked with attribute considered used.</summary>
    Access = 1,
    /// <summary>
    ///   Indicates implicit assignment to a member.
    /// </summary>
    Assign = 2,
    /// <summary>
    ///   Indicates implicit instantiation of a type with fixed constructor signature.
    ///   That means any unused constructor parameters won't be reported as such.
    /// </summary>
    InstantiatedWithFixedConstructorSignature = 4,
    /// <summary>
    ///   Indicates implicit instantiation of a type.
    /// </summary>
    InstantiatedNoFixedConstructorSignature = 8
  }

  /// <summary>
  ///     Specify what is considered used implicitly.
  /// </summary>
  [Flags]
  public enum ImplicitUseTargetFlags {
    /// <summary>
    /// Default is an alias of Itself, so both have the value 1.
    /// </summary>
    Default = Itself,
    Itself = 1,
    /// <summary>Members of entity marked with attribute are considered used.</summary>
    Members = 2,
    /// <summary>Entity marked with attribute and all its members considered used.</summary>
    WithMembers = Itself | Members
  }

  /// <summary>
  /// Indicates what is expected collection resulting state when the marked 
  /// method invoked.
  /// </summary>
  [Flags]
  public enum CollectionAccessType {
    /// <summary>
    /// UpdatedContent is 2 or 4, which is 6, so testing for ModifyExistingContent also matches it.
    /// </summary>
    None = 0,
    /// <summary>Collection content is just read</summary>
    Read = 1,
    /// <summary>Existing collection content is updated by adding or removing elements, 
    /// but new collection is not created</summary>
    ModifyExistingContent = 2,
    /// <summary>New collection is always returned</summary>
    UpdatedContent = ModifyExistingContent | 4
  }
}
