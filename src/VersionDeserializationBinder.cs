/*
 * Binds each serialized type name to a type in the executing assembly, discarding the assembly
 * name recorded with the data; empty names yield null.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;

public sealed class VersionDeserializationBinder : SerializationBinder 
{
	public override Type BindToType( string assemblyName, string typeName )
	{
		if ( !string.IsNullOrEmpty( assemblyName ) && !string.IsNullOrEmpty( typeName ) ) 
		{
			Type typeToDeserialize = null;

			// Overriding the recorded name lets data written under another assembly version still
			// resolve here; Type.GetType returns null when no match exists.
			assemblyName = Assembly.GetExecutingAssembly().FullName;
			typeToDeserialize = Type.GetType( string.Format( "{0}, {1}", typeName, assemblyName ) );
			
			return typeToDeserialize;
		}
		
		return null;
	}
}
