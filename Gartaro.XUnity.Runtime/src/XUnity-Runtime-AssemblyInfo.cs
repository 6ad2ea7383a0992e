using System;
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly:AssemblyTitle("XUnity-Runtime system library")]
[assembly:AssemblyDescription("XUnity Unit Test Development Kit runtime library")]
[assembly:AssemblyConfiguration("Production build")]
[assembly:AssemblyCompany("Example Software")]
[assembly:AssemblyProduct("XUnity Unit Test Development Kit")]
[assembly:AssemblyCopyright("Copyright 2004-2012, Example Software.  All rights reserved.")]
[assembly:AssemblyTrademark("Example")]
[assembly:AssemblyCulture("")]
[assembly:AssemblyVersion("1.3.0.1")]
[assembly:CLSCompliant(true)]
