using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;


namespace JsonFx
{
	/// <summary>
	/// Encapsulates description information about the assembly. This class cannot be inherited.
	/// </summary>
	public sealed class About
	{
		#region Fields

		// ReSharper disable InconsistentNaming

		public readonly System.Version Version;
		public readonly string FullName;
		public readonly string Name;

		public readonly string Configuration;
		public readonly string Copyright;
		public readonly string Title;
		public readonly string Description;
		public readonly string Company;

		// ReSharper restore InconsistentNaming
		
		#endregion Fields

		#region Init

		/// <summary>
		/// Creates information about an assembly.
		/// </summary>
		/// <param name="assembly"></param>
		public About(Assembly assembly)
		{
			System.Reflection.AssemblyName assemblyName = assembly.GetName();
			this.FullName = assembly.FullName;
			this.Version = assemblyName.Version;
			this.Name = assemblyName.Name;

			// Each attribute field takes its value only when exactly one such attribute is found;
			// otherwise it is an empty string.
			object[] att = assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
			this.Copyright = (att.Length == 1) ? ((AssemblyCopyrightAttribute)att[0]).Copyright : String.Empty;
			att = assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
			this.Description = (att.Length == 1) ? ((AssemblyDescriptionAttribute)att[0]).Description : String.Empty;
			att = assembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
			this.Title = (att.Length == 1) ? ((AssemblyTitleAttribute)att[0]).Title : String.Empty;
			att = assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
			this.Company = (att.Length == 1) ? ((AssemblyCompanyAttribute)att[0]).Company : String.Empty;

			att = assembly.GetCustomAttributes(typeof(AssemblyConfigurationAttribute), false);
			this.Configuration = (att.Length == 1) ? ((AssemblyConfigurationAttribute)att[0]).Configuration : String.Empty;
		}

		/// <summary>
		/// Description of JsonFx assemblies
		/// </summary>
		public static readonly About Fx = new About(typeof(About).Assembly);

		#endregion Init
	}
}
