using System;
using System.IO;
using System.Reflection;
using System.Security;
using System.Security.Permissions;

namespace Gartaro.XUnity.Runtime
{
	/// <summary>
	/// Separate application domain in which a test assembly is loaded, so that it can be
	/// unloaded again
	/// </summary>
	public class SandBox : IDisposable
	{
		/// <summary>
		/// Path of the test assembly
		/// </summary>
		protected string _assemblyFile;

		/// <summary>
		/// Domain that holds the test assembly
		/// </summary>
		protected AppDomain _domain;

		/// <summary>
		/// Creates the application domain for a test assembly
		/// </summary>
		/// <param name="assemblyFile">Path of the test assembly</param>
		/// <param name="domainName">Friendly name of the domain</param>
		/// <param name="applicationName">Application name of the domain</param>
		public SandBox(string assemblyFile, string domainName, string applicationName)
		{
			_assemblyFile = Path.GetFullPath(assemblyFile);
			AppDomainSetup setup = new AppDomainSetup();
			// The runtime and the kit are found where the runtime lies.
			setup.ApplicationBase = Path.GetDirectoryName(typeof(SandBox).Assembly.Location);
			setup.ApplicationName = applicationName;
			_domain = AppDomain.CreateDomain(domainName, null, setup);
		}

		/// <summary>
		/// Path of the test assembly
		/// </summary>
		public string AssemblyFile
		{
			get {
				return _assemblyFile;
			}
		}

		/// <summary>
		/// Identity of the test assembly's location, asserted before the locator is created
		/// </summary>
		public CodeAccessPermission IdentityPermission
		{
			get {
				return new UrlIdentityPermission(new Uri(_assemblyFile).AbsoluteUri);
			}
		}

		/// <summary>
		/// Creates the locator for the test assembly inside the domain. A load failure comes out
		/// as TargetInvocationException with the cause as its inner exception.
		/// </summary>
		/// <returns>Proxy of the locator</returns>
		public AssemblyTestLocator InstantiateLocator()
		{
			return (AssemblyTestLocator)_domain.CreateInstanceAndUnwrap(
				typeof(AssemblyTestLocator).Assembly.FullName, typeof(AssemblyTestLocator).FullName,
				false, BindingFlags.Instance | BindingFlags.Public, null,
				new object[] { _assemblyFile }, null, null);
		}

		/// <summary>
		/// Unloads the domain and the test assembly with it
		/// </summary>
		public void Dispose()
		{
			if (_domain != null) {
				AppDomain.Unload(_domain);
				_domain = null;
			}
		}
	}
}
