/*
 * Scans a folder and its immediate subfolders for files matching a pattern, loads each as an
 * assembly, and keeps those with a public non-abstract type that implements a named interface,
 * returning one FpAssemblyDetails per hit. FindAssemblies builds the folder list,
 * FindAssembliesInFolder enumerates the files, and GetAssembly loads one file and asks
 * CheckAssembly for the first matching class and GetImplementingClasses for all of them. Failures
 * at each level are swallowed, so a bad folder or file just yields fewer results.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Priveno.Net.Fp
{
  /// <summary>
  /// Class for loading and reporting assemblies.
  /// </summary>
  [Serializable]
  public class FpAssemblyServices
    : MarshalByRefObject
  {
    #region Enums

    /// <summary>
    /// Selects which folders the private FindAssemblies overload searches; the public overload
    /// always passes DirectoryAndSubDirectories.
    /// </summary>
    private enum AssemblyFindingOptions
    {
      DirectoryOnly = 0,
      DirectoryAndSubDirectories = 1,
      SubDirectoriesOnly = 2
    }

    #endregion

    #region Methods

    /// <summary>
    /// Returns a list of details of all compatible assemblies found in the
    /// specified folder and its subfolders.
    /// </summary>
    public static List<FpAssemblyDetails> FindAssemblies(string strFolderPath, string strInterface, string strFilePatternMatch)
    {
      return FindAssemblies(strFolderPath, strInterface, strFilePatternMatch, AssemblyFindingOptions.DirectoryAndSubDirectories);
    }

    private static List<FpAssemblyDetails> FindAssemblies(string strFolderPath, string strInterface, string strFilePatternMatch, AssemblyFindingOptions intFindingOptions)
    {
      List<FpAssemblyDetails> foFpDll = new List<FpAssemblyDetails>();

      try
      {
        List<string> foFolders = new List<string>();

        if (intFindingOptions == AssemblyFindingOptions.DirectoryOnly || intFindingOptions == AssemblyFindingOptions.DirectoryAndSubDirectories)
        {
          foFolders.Add(strFolderPath);
        }

        if (intFindingOptions == AssemblyFindingOptions.SubDirectoriesOnly || intFindingOptions == AssemblyFindingOptions.DirectoryAndSubDirectories)
        {
          // Directory.GetDirectories is not recursive, so only one level of subfolders is
          // searched.
          List<string> foSubDirectories = Directory.GetDirectories(strFolderPath).ToList();

          if (foSubDirectories != null && foSubDirectories.Count > 0)
          {
            foFolders.AddRange(foSubDirectories);
          }
        }

        if (foFolders != null && foFolders.Count > 0)
        {
          foreach (string strFolder in foFolders)
          {
            List<FpAssemblyDetails> foFiles = FindAssembliesInFolder(strFolder, strInterface, strFilePatternMatch);

            if (foFiles != null && foFiles.Count > 0)
            {
              foFpDll.AddRange(foFiles);
            }
          }
        }
      }
      catch (Exception)
      {
        // Any exception, such as a missing root folder, ends the scan and returns whatever was
        // collected up to that point.
        DoNothing();
      }

      return foFpDll;
    }

    private static List<FpAssemblyDetails> FindAssembliesInFolder(string strFolderPath, string strInterface, string strFilePatternMatch)
    {
      List<FpAssemblyDetails> foFpAssemblyDetails = new List<FpAssemblyDetails>();

      // GetFileSystemEntries can also return subfolder names that match the pattern; loading one
      // of those fails inside GetAssembly, which returns null, so the entry is skipped.
      List<string> foFileNames = Directory.GetFileSystemEntries(strFolderPath, strFilePatternMatch).ToList();

      if (foFileNames != null && foFileNames.Count > 0)
      {
        foreach (string strFullFileName in foFileNames)
        {
          try
          {
            FpAssemblyDetails objFpAssemblyDetails = GetAssembly(strFullFileName, strInterface);

            if (objFpAssemblyDetails != null)
            {
              foFpAssemblyDetails.Add(objFpAssemblyDetails);
            }
          }
          catch (Exception)
          {
            DoNothing();
          }
        }
      }

      return foFpAssemblyDetails;
    }

    public static FpAssemblyDetails GetAssembly(string strFolderPath, string strInterface, string strFileName)
    {
      return GetAssembly(Path.Combine(strFolderPath, strFileName), strInterface);
    }

    public static FpAssemblyDetails GetAssembly(string strAssemblyFullPath, string strInterface)
    {
      string strFile = Path.GetFileName(strAssemblyFullPath);

      try
      {
        // LoadFrom loads the file into the calling AppDomain.
        Assembly foAssembly = Assembly.LoadFrom(strAssemblyFullPath);

        if (foAssembly == null)
        {
          return null;
        }

        string strImplementingClass = CheckAssembly(foAssembly, strInterface);

        List<string> implementingClasses = GetImplementingClasses(foAssembly, strInterface);

        // If GetTypes throws, CheckAssembly yields "" but GetImplementingClasses rethrows first,
        // so the catch below returns null for that file.
        if (strImplementingClass == "")
        {
          return null;
        }

        var foFpAssemblyDetails = new FpAssemblyDetails()
        {
          AssemblyObject = foAssembly,
          ClassName = strImplementingClass,
          ClassNames = implementingClasses.ToArray(),
          FileName = strFile,
          AssemblyName = foAssembly.GetName().Name
        };

        return foFpAssemblyDetails;
      }
      catch (Exception)
      {
        return null;
      }
    }

    private static string CheckAssembly(Assembly objAssembly, string strInterface)
    {
      string strClassName = "";

      try
      {
        Type[] oTypes = objAssembly.GetTypes();

        foreach (Type oType in oTypes)
        {
          // Only public types without the abstract flag count, and GetInterface matches the
          // interface name ignoring case.
          if (oType.IsPublic && ((oType.Attributes & TypeAttributes.Abstract) != TypeAttributes.Abstract))
          {
            if (oType.GetInterface(strInterface, true) != null)
            {
              strClassName = oType.FullName;
              // Stops at the first match in GetTypes order, so ClassName is the first implementing
              // type; the full list comes from GetImplementingClasses.
              break;
            }
          }
        }

        return strClassName;
      }
      catch (Exception)
      {
        return "";
      }
    }

    private static List<string> GetImplementingClasses(Assembly objAssembly, string strInterface)
    {
      List<string> results = new List<string>();

      try
      {
        Type[] oTypes = objAssembly.GetTypes();

        foreach (Type oType in oTypes)
        {
          if (oType.IsPublic && ((oType.Attributes & TypeAttributes.Abstract) != TypeAttributes.Abstract))
          {
            if (oType.GetInterface(strInterface, true) != null)
            {
              results.Add(oType.FullName);
            }
          }
        }

        return results;
      }
      catch (Exception ex)
      {
        throw ex;
      }
    }

    private static void DoNothing()
    {
    }

    #endregion
  }
}
