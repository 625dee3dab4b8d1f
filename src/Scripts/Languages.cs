/*
 * Reads the sound controller's language name as a Language, falling back to English, and declares
 * OnLangChange for language-switch listeners.
 */
using System;

public static class Languages
{
    public enum Language
    {
        English,
        French,
        Portuguese,
        Russian,
        Spanish,
        Ukrainian
    }

    public delegate void LangChange(Language lang);
    public static event LangChange OnLangChange;

    //the language in use, English when it is none of these
    public static Language GetLanguage()
    {
        Language lang;
        // TryParse also accepts numbers: "7" parses to an undefined value, which IsDefined turns
        // away, giving English.
        if (Enum.TryParse(SoundEffectsController.WhatIsTheLanguage(), out lang) && Enum.IsDefined(typeof(Language), lang))
        {
            return lang;
        }
        return Language.English;
    }
}
