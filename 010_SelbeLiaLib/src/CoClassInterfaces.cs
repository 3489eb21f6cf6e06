using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
	// The coclass interfaces: each coclass of the library is reached through an interface of its
	// own name that joins its default interface (and its event interface), with the default
	// interface's GUID; CoClass names the class behind it.

	[ComImport]
	[Guid("DC72FE33-D585-11D2-95C4-000000000000")]
	[CoClass(typeof(TreeItemClass))]
	public interface TreeItem : ITreeItem
	{
	}

	[ComImport]
	[Guid("8E8E8B25-4EED-4199-BE79-D69C5A909EA0")]
	[CoClass(typeof(PinClass))]
	public interface Pin : ITreePin
	{
	}

	[ComImport]
	[Guid("8E8E8B25-4EED-4199-BE79-D69C5A909EA0")]
	[CoClass(typeof(PoutClass))]
	public interface Pout : ITreePin
	{
	}

	[ComImport]
	[Guid("D01BC75B-3517-40A9-981F-7E6C9C4845AE")]
	[CoClass(typeof(RTPoutClass))]
	public interface RTPout : IPin, _IPinDataEvents_Event
	{
	}

	[ComImport]
	[Guid("39EB65C0-6936-4E5F-986E-3083E5C41E84")]
	[CoClass(typeof(MnemoInfoClass))]
	public interface MnemoInfo : IMnemoInfo
	{
	}

	[ComImport]
	[Guid("999FE7F3-A8D1-4396-82A9-75954BE9329E")]
	[CoClass(typeof(ProxyManagerClass))]
	public interface ProxyManager : IMSProxyManager, _IGroupDataTransferEvents_Event
	{
	}

	[ComImport]
	[Guid("84FB707F-E378-4D10-80DD-41C4F28D2C77")]
	[CoClass(typeof(TaskClass))]
	public interface Task : ITask
	{
	}

	[ComImport]
	[Guid("84FB707F-E378-4D10-80DD-41C4F28D2C77")]
	[CoClass(typeof(taskClass))]
	public interface task : ITask
	{
	}

	[ComImport]
	[Guid("7CC8E00A-3B33-4475-8D6C-BC3E42C76F5E")]
	[CoClass(typeof(TreeClass))]
	public interface Tree : ITree
	{
	}

	[ComImport]
	[Guid("E3884834-CBED-4AD6-90E4-76C140C88E37")]
	[CoClass(typeof(DocumentClass))]
	public interface Document : IMSDocument
	{
	}

	[ComImport]
	[Guid("6D7E0AB6-4956-40FA-9203-DF36F2511E00")]
	[CoClass(typeof(DocumentsClass))]
	public interface Documents : IDocuments
	{
	}

	[ComImport]
	[Guid("099D740A-9BBC-4FE0-B3D0-57A17D85FA68")]
	[CoClass(typeof(ClassInfoObjectClass))]
	public interface ClassInfoObject : IClassInfoObject
	{
	}

	[ComImport]
	[Guid("EDD17863-D962-11D2-95CE-000000000000")]
	[CoClass(typeof(AttributesClass))]
	public interface Attributes : IAttributes
	{
	}

	[ComImport]
	[Guid("52D6939F-0DA0-43EE-8B3D-7E78376E9F4E")]
	[CoClass(typeof(DocTypesClass))]
	public interface DocTypes : IDocTypes
	{
	}

	[ComImport]
	[Guid("D1941D29-E08C-11D2-95E6-000000000000")]
	[CoClass(typeof(ObjPaletteClass))]
	public interface ObjPalette : IObjPalette, _IObjPaletteEvents_Event
	{
	}

	[ComImport]
	[Guid("932A5F2B-F3D5-4DE0-A83C-1E88D30EA317")]
	[CoClass(typeof(ObjectCreatorClass))]
	public interface ObjectCreator : IObjectCreator
	{
	}

	[ComImport]
	[Guid("3B6A5B1E-E213-11D2-95EB-000000000000")]
	[CoClass(typeof(PinGroupClass))]
	public interface PinGroup : IPinGroup
	{
	}

	[ComImport]
	[Guid("D1941D2B-E08C-11D2-95E6-000000000000")]
	[CoClass(typeof(PaletteSinkClass))]
	public interface PaletteSink : _IObjPaletteEvents
	{
	}

	[ComImport]
	[Guid("5085A2F7-0D85-45F5-9F02-A410E5B06A8E")]
	[CoClass(typeof(PermissionsObjectClass))]
	public interface PermissionsObject : IPermissions
	{
	}

	[ComImport]
	[Guid("BD8973AE-63CB-4A6E-9E73-A395E17CC883")]
	[CoClass(typeof(RTStatusBarClass))]
	public interface RTStatusBar : IRTStatusBar
	{
	}

	[ComImport]
	[Guid("0000011B-0000-0000-C000-000000000046")]
	[CoClass(typeof(SimpleOleContainerClass))]
	public interface SimpleOleContainer : IOleContainer
	{
	}

	[ComImport]
	[Guid("11AAFFEC-B9C0-4DFE-AE07-9082E59F3031")]
	[CoClass(typeof(SaveLoadContextClass))]
	public interface SaveLoadContext : ISaveLoadContext
	{
	}

	[ComImport]
	[Guid("4D57655B-2C10-4329-B9EA-CDC4AB1CC363")]
	[CoClass(typeof(ValueTypeDlgClass))]
	public interface ValueTypeDlg : ITypeValueDlg
	{
	}

	[ComImport]
	[Guid("22F4E0BB-7EAF-4890-A716-163EF0D89C6E")]
	[CoClass(typeof(MultiStorageClass))]
	public interface MultiStorage : IMultiStorage
	{
	}
}
