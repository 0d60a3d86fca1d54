/*
 * Stores a language name string on a button object.
 */
using UnityEngine;

public class LanguageButton : MonoBehaviour
{
    public string languageName;
}
