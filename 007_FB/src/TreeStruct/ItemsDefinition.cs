/*
 * Reads an XML definition file and turns each "Object" element into an ItemType through
 * DynamicObject. ConfigManager calls this once per file. A file that fails to open or deserialize
 * yields an empty array, and a bad element is logged and skipped.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using AlvaVio.Library;
using AlvaVio.Library.Persistence;

namespace FB.TreeStruct
{
	/// <summary>
	/// Класс описания элемента
	/// </summary>
	public class ItemsDefinition
	{
		//Массив элементов "описания элемента"
		[XmlAnyElement("Object")]
		public XmlElement[] ItemTypesElements;

		public static ItemType[] LoadItemTypes(string fileName)
		{
			ItemsDefinition gr = null;
			try
			{
				// The file is opened read-only and closed by using even if deserialization throws.
				using (var s = new FileStream(fileName, FileMode.Open, FileAccess.Read))
				{
					gr = (ItemsDefinition) XmlSerializerCache.GetSerializer(typeof (ItemsDefinition)).Deserialize(s);
				}
			}
			catch (Exception ex)
			{
				TimedTrace.WriteException(ex, "Ошибка при загрузке файла " + fileName);
				// Any I/O or XML error is logged with the file name, and an empty result is
				// returned, so one bad file does not stop loading the others.
				return new ItemType[0];
			}
			{
				var theTypes = new ArrayList();
				//нет описания элементов
				if (gr.ItemTypesElements == null)
					return new ItemType[0];
				//по каждому описанию элемента ...
				foreach (XmlElement itemTypeElement in gr.ItemTypesElements)
				{
					try
					{
						// Each element is built on its own, so a failure costs only that
						// definition; the element's XML is written to the trace.
						var dynamicObject = new DynamicObject(itemTypeElement);
						//... создаем
						theTypes.Add(dynamicObject.CreateObject());
					}
					catch (Exception ex)
					{
						TimedTrace.WriteException(false, ex, "Ошибка при чтении элемента " + itemTypeElement.OuterXml);
					}
				}
				// ToArray(typeof(ItemType)) requires every created object to be an ItemType;
				// otherwise it throws InvalidCastException.
				return (ItemType[]) theTypes.ToArray(typeof (ItemType));
			}
		}
	}    
}
