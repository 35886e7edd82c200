/*
 * XML-serializable record of a build's type, date, count and version, stored under the root
 * element "BuildInfo". The parameterless constructor, which XmlSerializer needs, defaults to NONE,
 * the current time, build 1 and version "1.0". ToString gives a one-line summary with the date in
 * yyyy/MM/dd HH:mm form.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

namespace BuildVersionInfo
{
	[XmlRoot("BuildInfo")] 
	public class BuildInfoDefinition
	{
        const string defaultDateFormat = "yyyy/MM/dd HH:mm";

        public BuildInfoDefinition() : this(BuildInfoType.NONE, DateTime.Now, 1, "1.0") { }

        public BuildInfoDefinition(BuildInfoType buildType, DateTime dateTime, int buildCount, string buildVersion)
        {
            BuildType    = buildType;
            BuildDate    = dateTime;
            BuildCount   = buildCount;
            BuildVersion = buildVersion;
        }

        public BuildInfoType BuildType { get; set; }
        public DateTime BuildDate { get; set; }
        public int BuildCount { get; set; }

        public string BuildVersion { get; set; }

        public override string ToString()
        {
            return string.Format("{0} BUILD, version {1}, build {2}, {3}", BuildType, BuildVersion, BuildCount, BuildDate.ToString(defaultDateFormat));
        }
    }
}
