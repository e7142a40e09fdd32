/*
 * Holds the strings, split count, selection type and string callback for a language selection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Language
{
    public class SelectLanguageData
    {
        public List<string> list;
        public int SplitCount;
        public SelectLanguageType type;
        public Action<string> callback;
    }
}
