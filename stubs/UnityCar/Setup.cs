// Stand-in for the UnityCar asset's Setup: loads a car setup, an XML text whose elements name the car's components and whose attributes set their fields.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using UnityEngine;

public class Setup : MonoBehaviour
{
    /// <summary>Sets, on each component of the car that an element names, the public fields that its attributes name.</summary>
    public bool LoadSetup(string data)
    {
        foreach (XElement element in XElement.Parse(data).Elements())
        {
            Component component = GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == element.Name.LocalName);
            foreach (XAttribute attribute in component == null ? Enumerable.Empty<XAttribute>() : element.Attributes())
            {
                FieldInfo field = component.GetType().GetField(attribute.Name.LocalName);
                field.SetValue(component, Convert.ChangeType(attribute.Value, field.FieldType, CultureInfo.InvariantCulture));
            }
        }
        return true;
    }
}
