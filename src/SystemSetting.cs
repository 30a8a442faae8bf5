/*
 * Holds one static language index shared by all code, starting at 0.
 */
using UnityEngine;

public class SystemSetting : MonoBehaviour
{
    public static int SystemLanguage = 0;
}
