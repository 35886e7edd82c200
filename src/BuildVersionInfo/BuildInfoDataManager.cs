/*
 * Reads and writes the build-info XML at StreamingAssets/BuildVersion/BuildVersion.xml through a
 * lazily created private singleton. Loading uses WWW when the path contains "://", the case when
 * StreamingAssets sits inside a package as on Android, and direct file reads otherwise. Saving
 * always writes through File IO and creates the folder first if needed.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.IO;

namespace BuildVersionInfo
{
	public class BuildInfoDataManager
	{
		const string dataFolder = "BuildVersion";
		const string fileName = "BuildVersion";
		
		string fileDirectory;
		
		static BuildInfoDataManager instance;
		
		BuildInfoDataManager()
		{
			fileDirectory = Application.streamingAssetsPath + "/"+dataFolder;
		}
		
		static BuildInfoDataManager Instance
		{
			get
			{
				if( instance == null )
				{
					instance = new BuildInfoDataManager();
				}
				return instance;
			}
		}
		
		public static BuildInfoDefinition LoadBuildInfo()
		{
			return Instance.loadBuildData();
		}
		
		BuildInfoDefinition loadBuildData()
		{
			byte[] data = ReadStreamingAssetsPath();
			return Serializer.DeserializeXML< BuildInfoDefinition >( data );
		}
		
		byte[] ReadStreamingAssetsPath()
		{
			if( fileDirectory.Contains("://") )
            {
                string filePath = fileDirectory + "/" + fileName + ".xml";
                WWW www = new WWW(filePath);

                // Blocks the calling thread in a busy loop until the request completes.
                while (!www.isDone) { }

                return www.bytes;
            }
            else
            {
                string filePath = fileDirectory + "/" + fileName + ".xml";
                if (File.Exists(filePath))
                {
                    return File.ReadAllBytes(filePath);
                }
            }
			// Reached when the local file is missing, so DeserializeXML receives null.
			return null;
		}
		
		
		public static void SaveBuildInfo( BuildInfoDefinition buildInfo )
		{
			Instance.saveBuildData( buildInfo );
		}
		
		void saveBuildData( BuildInfoDefinition buildInfo )
		{
			byte[] data = Serializer.SerializeXML( buildInfo );
			if( !Directory.Exists( fileDirectory ) )
			{
				Directory.CreateDirectory( fileDirectory );
			}
            File.WriteAllBytes(fileDirectory + "/" + fileName + ".xml", data);
		}
	}
}
