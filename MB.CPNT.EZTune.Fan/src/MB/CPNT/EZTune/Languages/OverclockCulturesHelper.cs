/*
 * Looks up localized prompt text in a control's resources. It returns caption and message pairs
 * for the reboot, export-failure and import-failure boxes, and builds a MemoryIntegrityText for
 * the memory-integrity prompt. Missing or blank captions fall back to the English "Warning", and
 * the reboot message falls back to English one sentence at a time. The export and import messages
 * have no fallback. The memory-integrity text is built from a table of resources filled by
 * CulturesHelper, and the table's entry count picks one of two layouts.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace MB.CPNT.EZTune.Languages
{
    public static class OverclockCulturesHelper
    {
        public static string Caption = "GCC";

        /// <summary>
        /// Each lookup uses TryFindResource, which searches the control's resource scope upward and
        /// returns null for an absent key. The string cast passes that null through, but a resource
        /// of another type would make the cast throw.
        /// </summary>
        public static void GetMemoryRebootText(UserControl obj, out string caption, out string messageBoxText)
        {
            string localizedTextMessageReboot1 = string.Empty;
            string localizedTextMessageReboot2 = string.Empty;
            messageBoxText = string.Empty;
            caption = (string)obj.TryFindResource("PERFORMANCE_TITLE_WARNING");

            // A missing, empty or whitespace-only caption becomes "Warning"; the same rule is
            // repeated in each method below.
            if (string.IsNullOrEmpty(caption) || string.IsNullOrWhiteSpace(caption))
            {
                caption = "Warning";
            }

            localizedTextMessageReboot1 = (string)obj.TryFindResource("PERFORMANCE_MESSAGE_RESTART_SYSTEM_AFTER_OC");
            if (string.IsNullOrEmpty(localizedTextMessageReboot1) || string.IsNullOrWhiteSpace(localizedTextMessageReboot1))
            {
                localizedTextMessageReboot1 = "Applying this OC value requires a system restart, would you like to restart now?";
            }

            localizedTextMessageReboot2 = (string)obj.TryFindResource("PERFORMANCE_MESSAGE_RESTART_SYSTEM_AFTER_OC2");
            if (string.IsNullOrEmpty(localizedTextMessageReboot2) || string.IsNullOrWhiteSpace(localizedTextMessageReboot2))
            {
                localizedTextMessageReboot2 = "Click Yes to restart now or No to manually restart later.";
            }

            // Example: with both keys missing, the message is the two English sentences on
            // separate lines, joined by Environment.NewLine.
            messageBoxText = string.Format("{0}{1}{2}", localizedTextMessageReboot1, Environment.NewLine, localizedTextMessageReboot2);
        }

        public static void GetErrorExportFailedText(UserControl obj, out string caption, out string messageBoxText)
        {
            caption = (string)obj.TryFindResource("PERFORMANCE_TITLE_WARNING");
            if (string.IsNullOrEmpty(caption) || string.IsNullOrWhiteSpace(caption))
            {
                caption = "Warning";
            }

            // No fallback here: the message is null when the key is absent.
            messageBoxText = (string)obj.TryFindResource("ERROR_MESSAGE_EXPORT_FAILED");
        }

        public static void GetErrorImportFailedIncorrectFormatText(UserControl obj, out string caption, out string messageBoxText)
        {
            caption = (string)obj.TryFindResource("PERFORMANCE_TITLE_WARNING");
            if (string.IsNullOrEmpty(caption) || string.IsNullOrWhiteSpace(caption))
            {
                caption = "Warning";
            }

            messageBoxText = (string)obj.TryFindResource("ERROR_MESSAGE_IMPORT_FAILED_INCORRECT_FORMAT");
        }

        public static void GetErrorImportFailedIncompatibleText(UserControl obj, out string caption, out string messageBoxText)
        {
            caption = (string)obj.TryFindResource("PERFORMANCE_TITLE_WARNING");
            if (string.IsNullOrEmpty(caption) || string.IsNullOrWhiteSpace(caption))
            {
                caption = "Warning";
            }

            messageBoxText = (string)obj.TryFindResource("ERROR_MESSAGE_IMPORT_FAILED_INCOMPATIBLE");
        }

        public static void GetMemoryIntegrityText(UserControl obj, out MemoryIntegrityText displayComboText)
        {
            Dictionary<string, string> textTable = null;
            displayComboText = null;

            // A table count of 7 selects the layout with a two-part message and link text, and 5
            // selects the shorter layout. Any other count leaves displayComboText null, so callers
            // need to check for null.
            textTable = new Dictionary<string, string>();
            CulturesHelper.GetMemoryIntegrityText(obj, ref textTable);

            if (7 == textTable.Count)
            {
                ToMemoryIntegrityText(textTable, out displayComboText);
            }
            else if (5 == textTable.Count)
            {
                ToMemoryIntegrityTextEx(textTable, out displayComboText);
            }
        }


        #region "Internal"

        /// <summary>
        /// Builds the seven-entry layout: title, a message made of two resource parts joined by one
        /// space, link text, reboot text and Yes/No button labels. A missing key leaves that field
        /// at its default. With both message parts missing, Message is a single space.
        /// </summary>
        private static void ToMemoryIntegrityText(Dictionary<string, string> textTable, out MemoryIntegrityText displayComboText)
        {
            string resourceKey = null;
            string resourceValue = null;
            string localizedTextMessage1 = string.Empty;
            string localizedTextMessage2 = string.Empty;

            displayComboText = null;

            if (null == textTable || 0 == textTable.Count)
            {
                return;
            }

            displayComboText = new MemoryIntegrityText();

            resourceKey = "PERFORMANCE_TITLE_WARNING";
            if (textTable.TryGetValue(resourceKey, out resourceValue))
            {
                displayComboText.Title = resourceValue;
            }

            resourceKey = "PERFORMANCE_MESSAGE_MEMORY_INTEGRITY";
            if (textTable.TryGetValue(resourceKey, out resourceValue))
            {
                localizedTextMessage1 = resourceValue;
            }

            resourceKey = "PERFORMANCE_MESSAGE_MEMORY_INTEGRITY1";
            if (textTable.TryGetValue(resourceKey, out resourceValue))
            {
                localizedTextMessage2 = resourceValue;
            }

            displayComboText.Message = string.Format("{0} {1}", localizedTextMessage1, localizedTextMessage2);

            resourceKey = "PERFORMANCE_MESSAGE_MEMORY_INTEGRITY2";
            if (textTable.TryGetValue(resourceKey, out resourceValue))
            {
                displayComboText.LinkUrl = resourceValue;
            }

            resourceKey = "PERFORMANCE_MESSAGE_RESTART_SYSTEM_AFTER_DISABLE_MEMORY_INTEGRITY";
            if (textTable.TryGetValue(resourceKey, out resourceValue))
            {
                displayComboText.RebootText = resourceValue;
            }

            // Buttons are added only for keys that are present, so ButtonTable can end up with
            // zero, one or two entries.
            resourceKey = "COMMON_YES";
            if (textTable.TryGetValue(resourceKey, out resourceValue))
            {
                displayComboText.ButtonTable.Add(MessageBoxResult.Yes, resourceValue);
            }

            resourceKey = "COMMON_NO";
            if (textTable.TryGetValue(resourceKey, out resourceValue))
            {
                displayComboText.ButtonTable.Add(MessageBoxResult.No, resourceValue);
            }
        }

        /// <summary>
        /// Builds the five-entry layout: title, one message part followed by a line break, reboot
        /// text and Yes/No labels. LinkUrl is never set here and stays null, and Message stays null
        /// if its key is missing.
        /// </summary>
        private static void ToMemoryIntegrityTextEx(Dictionary<string, string> textTable, out MemoryIntegrityText displayComboText)
        {
            string resourceKey = null;
            string resourceValue = null;

            displayComboText = null;

            if (null == textTable || 0 == textTable.Count)
            {
                return;
            }

            displayComboText = new MemoryIntegrityText();

            resourceKey = "PERFORMANCE_TITLE_WARNING";
            if (textTable.TryGetValue(resourceKey, out resourceValue))
            {
                displayComboText.Title = resourceValue;
            }

            resourceKey = "PERFORMANCE_MESSAGE_MEMORY_INTEGRITY10";
            if (textTable.TryGetValue(resourceKey, out resourceValue))
            {
                displayComboText.Message = string.Format("{0}{1}", resourceValue, Environment.NewLine);
            }

            resourceKey = "PERFORMANCE_MESSAGE_MEMORY_INTEGRITY11";
            if (textTable.TryGetValue(resourceKey, out resourceValue))
            {
                displayComboText.RebootText = resourceValue;
            }

            resourceKey = "COMMON_YES";
            if (textTable.TryGetValue(resourceKey, out resourceValue))
            {
                displayComboText.ButtonTable.Add(MessageBoxResult.Yes, resourceValue);
            }

            resourceKey = "COMMON_NO";
            if (textTable.TryGetValue(resourceKey, out resourceValue))
            {
                displayComboText.ButtonTable.Add(MessageBoxResult.No, resourceValue);
            }
        }

        #endregion
    }
}
