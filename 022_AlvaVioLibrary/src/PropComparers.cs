/*
 * Type converters for property-grid editing. Two of them offer fixed lists of date and time format
 * strings as suggestions, and the third reorders a type's properties by OrderAttribute. The format
 * lists are static, filled once in static constructors, and copied to a new array on each
 * GetStandardValues call. PropertySorterConverter takes the properties from its base converter,
 * pairs each name with an order value, sorts the pairs, and then asks the collection to sort
 * itself by the resulting list of names.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Library.Attributes;


namespace AlvaVio.Library
{
    [Serializable]
    public class DateFormatConverter : StringConverter
    {
        /// <summary>
        /// This list is static and public, so a change to it at run time alters the suggestions for
        /// every grid that uses this converter.
        /// </summary>
        public static List<String> Args = new List<string>();
        public static string Default = "dd.MM.yyyy";

        static DateFormatConverter()
        {
            Args.Clear();
            Args.Add("dd.MM.yy");
            Args.Add("dd-MM-yy");
            Args.Add("dd.MM.yyyy");
            Args.Add("dd MMM yyyy");
            Args.Add("dd MMMM yyyy");
            Args.Add("ddd dd. MM.yyyy");
            Args.Add("ddd dd MMMM yyyy");
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(Args.ToArray());
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // False lets the user type a format that is not in the list.
            return false;
        }
    }

    [Serializable]
    public class TimeFormatConverter : StringConverter
    {
        public static List<String> Args = new List<string>();
        public static string Default = "HH:mm:ss:fff";
        static TimeFormatConverter()
        {
            Args.Clear();
            Args.Add("HH:mm:ss");
            Args.Add("HH-mm-ss");
            Args.Add("HH:mm:ss:fff");
            Args.Add("HH-mm-ss-fff");
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(Args.ToArray());
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // As with dates, the listed time formats are suggestions and free text is still
            // accepted.
            return false;
        }
    }

    [Serializable]
    public class PropertySorterConverter : PropDispNameTypeConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Each property becomes a PropertyOrderPair holding its name and its
            // OrderAttribute.Order, or Int32.MaxValue when the attribute is missing, and
            // props.Sort orders these pairs.
            PropertyDescriptorCollection collection = base.GetProperties(context, value, attributes);
            //create a new ArrayList
            ArrayList props = new ArrayList();
            //add the items
            foreach (PropertyDescriptor descriptor in collection)
            {
                //find the OrderAttribute
                Attribute abstractColumnPropertyAtt = descriptor.Attributes[typeof(OrderAttribute)];
                //if we found it
                if (abstractColumnPropertyAtt != null)
                {
                    //cast it
                    OrderAttribute orderAttr = (OrderAttribute)abstractColumnPropertyAtt;
                    //add it with the order property
                    props.Add(new PropertyOrderPair(descriptor.Name, orderAttr.Order));
                }
                else
                {
                    //if we didn't find it just add the name with the largest possible order.
                    props.Add(new PropertyOrderPair(descriptor.Name, Int32.MaxValue));
                }
            }
            //sort it
            props.Sort();
            //create a new ArrayList
            ArrayList names = new ArrayList();
            //now loop through, and add the names to the list - now in a sorted order
            foreach (PropertyOrderPair pair in props)
            {
                // names ends up holding the property names in the order the pairs were sorted
                // into; collection.Sort(string[]) returns a new collection that puts the named
                // properties first, in that order.
                names.Add(pair.Name);
            }
            //return the sorted properties
            return collection.Sort((string[])names.ToArray(typeof(string)));
        }
    }
}
