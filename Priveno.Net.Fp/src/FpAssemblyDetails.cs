/*
 * Holds one loaded assembly together with the full names of its public concrete classes that
 * implement a searched interface, and creates objects from them. ClassName is the first such class
 * and is used by both the parameterless and the AppDomain creation paths, while ClassNames drives
 * lookup by short name and bulk creation. CreateInstanceWithinAppDomain builds a separate domain
 * once and keeps it in _appDomain for every later call.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Priveno.Net.Fp
{
  /// <summary>
  /// Details of an assembly.
  /// </summary>
  [Serializable]
  public class FpAssemblyDetails
    : MarshalByRefObject
  {
    #region Members

    /// <summary>
    /// Created on the first CreateInstanceWithinAppDomain call and reused afterwards.
    /// </summary>
    private AppDomain _appDomain;

    #endregion

    #region Properties

    public Assembly AssemblyObject { get; set; }

    public string FileName { get; set; }

    public string AssemblyName { get; set; }

    public string ClassName { get; set; }

    public string[] ClassNames { get; set; }

    #endregion

    #region Methods

    public object CreateInstance()
    {
      return AssemblyObject.CreateInstance(ClassName);
    }

    /// <summary>
    /// Compares only the part after the last dot, so "Widget" matches "A.B.Widget"; the first match
    /// in ClassNames wins, and null means none matched.
    /// </summary>
    public object CreateInstance(string className)
    {
      foreach (string sName in ClassNames)
      {
        if (GetClassNameOnly(sName) == className)
        {
          return AssemblyObject.CreateInstance(sName);
        }
      }

      return null;
    }

    public object[] CreateInstances()
    {
      object[] oList = new object[ClassNames.Length];

      int i = 0;

      foreach (string sName in ClassNames)
      {
        oList[i] = AssemblyObject.CreateInstance(sName);

        i = i + 1;
      }

      return oList;
    }

    public object CreateInstanceWithinAppDomain()
    {
      // Create new AppDomain

      if (_appDomain == null)
      {
        // A config file named after the assembly path plus ".config" is used only if it exists
        // beside the assembly; otherwise an empty name is set.
        string path = new Uri(AssemblyObject.CodeBase).LocalPath;
        string configurationFile = string.Format("{0}.config", path);

        if (!File.Exists(configurationFile))
        {
          configurationFile = "";
        }

        string sBinPaths = Path.GetDirectoryName(path);

        AppDomainSetup ads = new AppDomainSetup()
        {
          ApplicationBase = sBinPaths,
          DisallowBindingRedirects = false,
          DisallowCodeDownload = true,
          PrivateBinPath = sBinPaths,
          PrivateBinPathProbe = "*",
          ConfigurationFile = configurationFile
        };

        _appDomain = AppDomain.CreateDomain("FpAssemblyAppDomain", null, ads);
      }

      // The object is created by assembly name inside the separate domain and unwrapped, not built
      // from AssemblyObject.
      return _appDomain.CreateInstanceAndUnwrap(AssemblyName, ClassName);
    }

    public FpSigConnectorInfo ToFpSigConnectorInfo()
    {
      // Keeps only the short type name, e.g. "A.B.Widget" gives "Widget".
      string[] classNames = ClassName.Split('.');
      string typeName = "";

      if (classNames.Any())
      {
        typeName = classNames[classNames.Count() - 1];
      }

      return new FpSigConnectorInfo(typeName, GetAssemblyDescription(AssemblyObject), FileName);
    }

    private string GetAssemblyDescription(Assembly objAssembly)
    {
      if (objAssembly.IsDefined(typeof(AssemblyDescriptionAttribute), true))
      {
        return ((AssemblyDescriptionAttribute)
          Attribute.GetCustomAttribute(objAssembly, typeof(AssemblyDescriptionAttribute))).Description;
      }

      // Empty string when the assembly carries no description attribute.
      return "";
    }

    private string GetClassNameOnly(string fullyQualifiedName)
    {
      return fullyQualifiedName.Split('.').Last();
    }

    #endregion
  }
}
