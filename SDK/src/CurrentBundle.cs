/*
 * Static build constants: version string, app identifier, revision number and display name.
 */
using UnityEngine;

public static class CurrentBundle
{

    public static readonly string version = "1.22";
    public static readonly string identifier = "com.mimenia.newyeartale";
    public static readonly int revision = 5208;
    public static readonly string name = "New Year Farm";

}
