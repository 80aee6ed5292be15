/*
 * Unity component carrying build metadata and the supported languages.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProjectConfig : MonoBehaviour
{
    public int LastBuildVersion;
    public string LastBuildMachine;
    public string LastBuildUser;
    public string BuildDate;
    public string Version;
    public List<Language> Languages;
    /// <summary>
    /// Version 1.2 with LastBuildVersion 345 gives 1.2.345.
    /// </summary>
    public string FullVersion { get { return string.Format ("{0}.{1}", Version, LastBuildVersion); } }
}
