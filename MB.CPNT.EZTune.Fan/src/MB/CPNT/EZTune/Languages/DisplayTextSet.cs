/*
 * Value holders for the text of localized prompts: a title, message and per-button labels; an
 * extended form that adds link and reboot text; and a separate set of overclock-warning strings.
 * Each type compares field by field and supports Clone. Clone builds a new object and, where there
 * is a button table, a new dictionary, so the copy's buttons can change without touching the
 * source. The two DisplayTextSet types compare text under the invariant culture, ignoring case.
 * The overclock strings use the default comparison, which is culture-sensitive and case-sensitive.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace MB.CPNT.EZTune.Languages
{
    public class DisplayTextSet : IEquatable<DisplayTextSet>, ICloneable
    {
        /// <summary>
        /// Title and Message start as null, but ButtonTable starts as an empty dictionary so labels
        /// can be added at once and Clone can copy into it.
        /// </summary>
        public DisplayTextSet()
        {
            Title = null;
            Message = null;
            ButtonTable = new Dictionary<MessageBoxResult, string>();
        }

        public string Title
        {
            get;
            set;
        }

        public string Message
        {
            get;
            set;
        }

        public Dictionary<MessageBoxResult, string> ButtonTable
        {
            get;
            set;
        }

        /// <summary>
        /// Titles and messages match when they are equal under the invariant culture ignoring case,
        /// and two nulls count as equal. Button tables count as equal when they hold the same
        /// number of entries; their keys and labels are not checked.
        /// </summary>
        public bool Equals(DisplayTextSet other)
        {
            bool ret = false;
            StringComparison comparison = StringComparison.InvariantCultureIgnoreCase;

            if (null == other)
            {
                return ret;
            }

            if (string.Compare(Title, other.Title, comparison) != 0)
            {
                return ret;
            }

            if (string.Compare(Message, other.Message, comparison) != 0)
            {
                return ret;
            }

            if (ButtonTable.Count != other.ButtonTable.Count)
            {
                return ret;
            }

            ret = true;
            return ret;
        }

        public virtual object Clone()
        {
            DisplayTextSet displayMessageComboString = new DisplayTextSet
            {
                Title = Title,
                Message = Message
            };

            // Each entry goes into the clone's own dictionary. The label strings are shared by
            // reference, as strings are in .NET.
            foreach (KeyValuePair<MessageBoxResult, string> item in ButtonTable)
            {
                displayMessageComboString.ButtonTable.Add(item.Key, item.Value);
            }

            return displayMessageComboString;
        }
    }

    /// <summary>
    /// Adds link text and reboot text to the prompt; both start as null.
    /// </summary>
    public class MemoryIntegrityText : DisplayTextSet, IEquatable<MemoryIntegrityText>
    {
        public MemoryIntegrityText()
        {
            LinkUrl = null;
            RebootText = null;
        }

        public string LinkUrl
        {
            get;
            set;
        }

        public string RebootText
        {
            get;
            set;
        }

        /// <summary>
        /// Checks the same fields as the base comparison plus LinkUrl and RebootText. A call whose
        /// argument is typed as DisplayTextSet binds to the base overload and skips the two extra
        /// fields.
        /// </summary>
        public bool Equals(MemoryIntegrityText other)
        {
            bool ret = false;
            StringComparison comparison = StringComparison.InvariantCultureIgnoreCase;

            if (null == other)
            {
                return ret;
            }

            if (string.Compare(Title, other.Title, comparison) != 0)
            {
                return ret;
            }

            if (string.Compare(Message, other.Message, comparison) != 0)
            {
                return ret;
            }

            if (ButtonTable.Count != other.ButtonTable.Count)
            {
                return ret;
            }

            if (string.Compare(LinkUrl, other.LinkUrl, comparison) != 0)
            {
                return ret;
            }

            if (string.Compare(RebootText, other.RebootText, comparison) != 0)
            {
                return ret;
            }

            ret = true;
            return ret;
        }

        /// <summary>
        /// Overrides the base Clone so the copy keeps the MemoryIntegrityText type and its two
        /// extra fields.
        /// </summary>
        public override object Clone()
        {
            MemoryIntegrityText memoryIntegrityText = new MemoryIntegrityText
            {
                Title = Title,
                Message = Message,
                LinkUrl = LinkUrl,
                RebootText = RebootText
            };

            foreach (KeyValuePair<MessageBoxResult, string> item in ButtonTable)
            {
                memoryIntegrityText.ButtonTable.Add(item.Key, item.Value);
            }

            return memoryIntegrityText;
        }
    }

    internal class OverclockWarningComboString : IEquatable<OverclockWarningComboString>, ICloneable
    {
        /// <summary>
        /// All five strings start as empty strings rather than null.
        /// </summary>
        public OverclockWarningComboString()
        {
            Header = string.Empty;
            Summary = string.Empty;
            Description = string.Empty;
            DoNotShowAgainContent = string.Empty;
            CloseContent = string.Empty;
        }

        public string Header
        {
            get;
            set;
        }

        public string Summary
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public string DoNotShowAgainContent
        {
            get;
            set;
        }

        public string CloseContent
        {
            get;
            set;
        }

        public bool Equals(OverclockWarningComboString other)
        {
            bool ret = false;

            if (null == other)
            {
                return ret;
            }

            // string.Compare without a comparison type is culture-sensitive and case-sensitive
            // under the current culture, so "OK" and "ok" differ here.
            if (string.Compare(Header, other.Header) != 0)
            {
                return ret;
            }

            if (string.Compare(Summary, other.Summary) != 0)
            {
                return ret;
            }

            if (string.Compare(Description, other.Description) != 0)
            {
                return ret;
            }

            if (string.Compare(DoNotShowAgainContent, other.DoNotShowAgainContent) != 0)
            {
                return ret;
            }

            if (string.Compare(CloseContent, other.CloseContent) != 0)
            {
                return ret;
            }

            ret = true;
            return ret;
        }


        public object Clone()
        {
            return new OverclockWarningComboString
            {
                Header = Header,
                Summary = Summary,
                Description = Description,
                DoNotShowAgainContent = DoNotShowAgainContent,
                CloseContent = CloseContent
            };
        }
    }
}
