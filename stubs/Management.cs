// Stands in for WMI (System.Management), which only Windows has. Each query reads the file that
// WMI_DATA names, one instance a line: Class;Property=Value;...
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Management
{
    public class SelectQuery
    {
        public string ClassName;

        public SelectQuery(string In_Query)
        {
            ClassName = In_Query.Split(' ')[^1];
        }
    }

    public class ManagementObjectSearcher : ComponentModel.Component
    {
        private SelectQuery mQuery;

        public ManagementObjectSearcher(SelectQuery In_Query)
        {
            mQuery = In_Query;
        }

        public List<ManagementObject> Get()
        {
            return ManagementObject.Read(mQuery.ClassName);
        }
    }

    public class PropertyData
    {
        public object Value;
    }

    public class ManagementObject
    {
        public Dictionary<string, PropertyData> Properties;

        public object GetPropertyValue(string In_Name)
        {
            // Every value here is a string, and an unknown name throws KeyNotFoundException,
            // whereas WMI returns typed values and throws ManagementException for an unknown
            // property.
            return Properties[In_Name].Value;
        }

        // Win32_USBControllerDevice: the related instance's Antecedent holds this DeviceID.
        public List<ManagementObject> GetRelated(string In_ClassName)
        {
            return Read(In_ClassName).FindAll(Related => Equals(Related.Properties.GetValueOrDefault("Antecedent")?.Value, GetPropertyValue("DeviceID")));
        }

        internal static List<ManagementObject> Read(string In_ClassName)
        {
            return File.ReadAllLines(Environment.GetEnvironmentVariable("WMI_DATA")).Select(Line => Line.Split(';')).Where(Parts => Parts[0] == In_ClassName)
                .Select(Parts => new ManagementObject { Properties = Parts[1..].Select(Part => Part.Split('=', 2)).ToDictionary(Pair => Pair[0], Pair => new PropertyData { Value = Pair[1] }) }).ToList();
        }
    }
}
