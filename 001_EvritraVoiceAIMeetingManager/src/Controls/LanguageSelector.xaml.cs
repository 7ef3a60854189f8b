/*
 * A user control whose dependency properties form the binding surface for the translator's
 * language choice: the pair list, the chosen item, a ready flag, and the texts and icon the XAML
 * shows. TargetLanguageForDisplay binds two-way by default, so a choice made in the control flows
 * back to the bound source without Mode=TwoWay in the binding. ClearItemsInPair is the only
 * property with code of its own: switching it to true clears the selection of the combo box
 * PairsCBX. The other properties only hold values for the XAML to use.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace Evritra.Voice.AIMeetingManager.Controls
{
    /// <summary>
    /// Chooses the language pair of the translator: LanguagePairs lists the pairs, and
    /// TargetLanguageForDisplay is the chosen one. "Show more" opens the full list and "Show less"
    /// closes it.
    /// </summary>
    public partial class LanguageSelector : UserControl
    {
        /// <summary>
        /// Typed as object, so it accepts whatever item type LanguagePairs holds; the default is
        /// null, meaning no choice.
        /// </summary>
        public static readonly DependencyProperty TargetLanguageForDisplayProperty = DependencyProperty.Register("TargetLanguageForDisplay", typeof(object), typeof(LanguageSelector), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        /// <summary>
        /// Registered without metadata, so the default is null until a list is bound.
        /// </summary>
        public static readonly DependencyProperty LanguagePairsProperty = DependencyProperty.Register("LanguagePairs", typeof(IEnumerable), typeof(LanguageSelector));
        /// <summary>
        /// Defaults to false, so the list starts out unavailable.
        /// </summary>
        public static readonly DependencyProperty IsLanguagesReadyProperty = DependencyProperty.Register("IsLanguagesReady", typeof(bool), typeof(LanguageSelector), new PropertyMetadata(false));
        /// <summary>
        /// Defaults to false. The callback runs only when the value actually changes, so setting
        /// true twice clears the selection once; to clear it again, the value must go back to false
        /// and then to true.
        /// </summary>
        public static readonly DependencyProperty ClearItemsInPairProperty = DependencyProperty.Register("ClearItemsInPair", typeof(bool), typeof(LanguageSelector), new PropertyMetadata(false, OnClearItemsInPairChanged));
        public static readonly DependencyProperty MinIconUriProperty = DependencyProperty.Register("MinIconUri", typeof(string), typeof(LanguageSelector));
        public static readonly DependencyProperty DefaultSourceTextProperty = DependencyProperty.Register("DefaultSourceText", typeof(string), typeof(LanguageSelector));
        public static readonly DependencyProperty ShowOneSignLanguageLabelProperty = DependencyProperty.Register("ShowOneSignLanguageLabel", typeof(string), typeof(LanguageSelector));
        public static readonly DependencyProperty ShowTwoSignLanguageLabelProperty = DependencyProperty.Register("ShowTwoSignLanguageLabel", typeof(string), typeof(LanguageSelector));

        public LanguageSelector()
        {
            InitializeComponent();
        }

        public object TargetLanguageForDisplay
        {
            get { return GetValue(TargetLanguageForDisplayProperty); }
            set { SetValue(TargetLanguageForDisplayProperty, value); }
        }

        public IEnumerable LanguagePairs
        {
            get { return (IEnumerable)GetValue(LanguagePairsProperty); }
            set { SetValue(LanguagePairsProperty, value); }
        }

        /// <summary>
        /// The list can be opened only when the pairs are there.
        /// </summary>
        public bool IsLanguagesReady
        {
            get { return (bool)GetValue(IsLanguagesReadyProperty); }
            set { SetValue(IsLanguagesReadyProperty, value); }
        }

        /// <summary>
        /// Turning it on drops the chosen pair from the display.
        /// </summary>
        public bool ClearItemsInPair
        {
            get { return (bool)GetValue(ClearItemsInPairProperty); }
            set { SetValue(ClearItemsInPairProperty, value); }
        }

        public string MinIconUri
        {
            get { return (string)GetValue(MinIconUriProperty); }
            set { SetValue(MinIconUriProperty, value); }
        }

        public string DefaultSourceText
        {
            get { return (string)GetValue(DefaultSourceTextProperty); }
            set { SetValue(DefaultSourceTextProperty, value); }
        }

        public string ShowOneSignLanguageLabel
        {
            get { return (string)GetValue(ShowOneSignLanguageLabelProperty); }
            set { SetValue(ShowOneSignLanguageLabelProperty, value); }
        }

        public string ShowTwoSignLanguageLabel
        {
            get { return (string)GetValue(ShowTwoSignLanguageLabelProperty); }
            set { SetValue(ShowTwoSignLanguageLabelProperty, value); }
        }

        private static void OnClearItemsInPairChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                ((LanguageSelector)d).PairsCBX.SelectedIndex = -1;
            }
        }
    }
}
