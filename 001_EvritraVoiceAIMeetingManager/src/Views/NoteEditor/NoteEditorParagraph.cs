/*
 * Holds one transcript sentence as a rich-text paragraph: the source and translated text it was
 * built with stay fixed, while separate display copies hold what is shown and edited. Comparing
 * the two tells whether the user changed the sentence. Language descriptions, a relative and an
 * absolute time, and a highlight flag travel with the paragraph for other code to read.
 */
using System;
using System.Windows;
using System.Windows.Documents;

namespace Evritra.Voice.AIMeetingManager.Views.NoteEditor
{
    public class NoteEditorParagraph : Paragraph
    {
        /// <summary>
        /// A dependency property with default false, so styles, triggers or bindings can react when
        /// the highlight changes.
        /// </summary>
        public static readonly DependencyProperty IsHighLightProperty = DependencyProperty.Register("IsHighLight", typeof(bool), typeof(NoteEditorParagraph), new PropertyMetadata(false));

        /// <summary>
        /// Assigned only in the constructor; this is the baseline that IsChanged compares the
        /// display text against.
        /// </summary>
        public readonly string SourceText;

        public readonly string TargetText;


        public bool IsHighLight {
            get { return (bool)GetValue(IsHighLightProperty); }
            set { SetValue(IsHighLightProperty, value); }
        }

        /// <summary>
        /// 标记改过文本，则为true
        /// </summary>
        public bool IsChanged
        {
            get
            {
                // Ordinal value comparison. The constructor does not fill the display copies, so
                // new NoteEditorParagraph("Hi", "你好") reports true until DisplaySourceText and
                // DisplayTargetText are set to "Hi" and "你好".
                return SourceText != DisplaySourceText || TargetText != DisplayTargetText;
            }
        }

        /// <summary>
        /// 显示的原语言文本
        /// </summary>
        public string DisplaySourceText { get; set; }

        /// <summary>
        /// 当前显示的翻译文本
        /// </summary>
        public string DisplayTargetText { get; set; }

        /// <summary>
        /// 原语言描述
        /// </summary>
        public string SourceLanguage { get; set; }

        /// <summary>
        /// 翻译语言描述
        /// </summary>
        public string TargetLanguage { get; set; }

        /// <summary>
        /// 相对时间
        /// </summary>
        public TimeSpan? TimeOffset { get; set; }

        /// <summary>
        /// 绝对时间
        /// </summary>
        public DateTime? TimeNow { get; set; }

        public NoteEditorParagraph(string sourceText, string targetText)
        {
            SourceText = sourceText;
            TargetText = targetText;
        }
    }
}
