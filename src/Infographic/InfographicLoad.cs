/*
 * Describes the XML layout of infographic data, a tree of days that each hold events, and reads it
 * from a file with XmlSerializer. LoadInfographicData builds the file path from the story type and
 * deserializes it into InfographicData. When no file exists it returns an empty instance instead.
 * The classes also have constructors that read their lists from a SerializationInfo, and
 * VersionDeserializationBinder maps type names onto the executing assembly.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;

namespace Infographic
{
	[Serializable]
	[XmlRootAttribute("InfographicData")]
	public class InfographicData
	{
		public List<InfographicDayData> Days = new List<InfographicDayData>();

		/// <summary>
		/// XmlSerializer needs this public parameterless constructor to create the object before it
		/// fills the fields.
		/// </summary>
		public InfographicData()
		{
		}

		/// <summary>
		/// Shouldn't be used in a project with this old Newtonsoft lib!
		/// </summary>
		public InfographicData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
		{
			// Reads the list stored under the lowercase key days; SerializationInfo.GetValue
			// throws when that key is absent.
			this.Days = (List<InfographicDayData>)info.GetValue("days", typeof(List<InfographicDayData>));
		}
	}

	[Serializable]
	[XmlTypeAttribute(TypeName = "Day")]
	public class InfographicDayData
	{
		/// <summary>
		/// dayNum is written as an attribute of the Day element, not as a child element.
		/// </summary>
		[XmlAttribute]
		public int dayNum;
		public List<InfographicEventData> Events = new List<InfographicEventData>();

		public InfographicDayData()
		{
		}

		/// <summary>
		/// Shouldn't be used in a project with this old Newtonsoft lib!
		/// </summary>
		public InfographicDayData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
		{
			this.Events = (List<InfographicEventData>)info.GetValue("events", typeof(List<InfographicEventData>));
		}
	}

	[Serializable]
	public class InfographicEventData
	{
		[XmlAttribute]
		public int dayNum;

		/// <summary>
		/// Serialized under the element name icon rather than under the field name.
		/// </summary>
		[XmlElement("icon")]
		public string iconGraphicName;
		[XmlElement]
		public string description;
		[XmlAttribute]
		public int priority;
		[XmlElement]
		public string conditional;

		public override string ToString()
		{
			return "Description:" + this.description + ", IconGraphicName:" + this.iconGraphicName;
		}
	}

	/// <summary>
	/// Simple binder class
	/// </summary>
	public sealed class VersionDeserializationBinder : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			if (!String.IsNullOrEmpty(assemblyName) && !String.IsNullOrEmpty(typeName))
			{
				Type typeToDeserialize = null;

				// The incoming assembly name is replaced, so a type name resolves only if this
				// assembly has a type with that full name; otherwise Type.GetType returns null.
				assemblyName = Assembly.GetExecutingAssembly().FullName;

				// The following line of code returns the type.
				typeToDeserialize = Type.GetType(String.Format("{0}, {1}", typeName, assemblyName));

				return typeToDeserialize;
			}

			return null;
		}
	}

	public class LoadInfographicData
	{
		public static string GetCurrentFilePath(StoryManager.StoryTypes storyType) {
			return Application.dataPath + "/Resources/Data" + StoryManager.GetStoryFolderFromStoryType(storyType) + "/Infographic/InfographicData.xml";
		}

		public static InfographicData Load(StoryManager.StoryTypes storyType) {
			return Load(GetCurrentFilePath(storyType));
		}

		public static InfographicData Load(string filePath)
		{

			InfographicData infographicData = new InfographicData();

			// With no file, the caller gets the empty InfographicData built above, so a missing
			// file is not an error.
			if (File.Exists(filePath))
			{
				XmlSerializer serializer = new XmlSerializer(typeof(InfographicData));

				// The stream is closed whether or not Deserialize throws.
				using (Stream readStream = new FileStream(filePath, FileMode.Open))
				{
					infographicData = serializer.Deserialize(readStream) as InfographicData;
				}

			}

			return infographicData;
		}
	}
}
