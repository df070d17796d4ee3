/*
 * Flags for auto-translation, and a struct carrying one term's text, source language, target
 * languages and results.
 */
using UnityEngine;
using System;

namespace I2.Loc
{
    [Flags]
    public enum TranslationFlag : byte
    {
        AutoTranslated_Normal = 1,
        AutoTranslated_Touch = 2,
        /// <summary>
        /// 255 sets every bit, so it includes Normal (1) and Touch (2).
        /// </summary>
        AutoTranslated_All = 255,
    }

    public struct TranslationRequest
    {
        public string Term;
        public string Text;
        public string LanguageCode;
        public string[] TargetLanguagesCode;
        public string[] Results;
    }

}
