/*
 * Shows each transcript item as an editable two-line paragraph in a RichTextBox (source text, a
 * line break, then the translation) and links that document to audio playback. The shared view
 * model drives the page through events: TranslateItemsCompleted rebuilds the whole document,
 * TranslatedEvent updates one paragraph's translation, and the two play events are passed on to
 * the player control. _allParagraphs and _timeLines are parallel lists that are rebuilt on each
 * fill and each text change, so entry i of _timeLines is the TimeOffset of paragraph i. The
 * playback handlers search _timeLines to pick the paragraph to highlight. Key handling blocks
 * edits that would split, merge or paste paragraphs. The back, close and exit-window paths each go
 * through BeforeLeaveAsync, which stops audio and may ask the user to save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using Evritra.Voice.Common;
using Evritra.Voice.VoiceViewModel;
using Evritra.Voice.Common.LUDP;
using Evritra.Voice.VoiceViewModel.Model.Translator;
using Evritra.Voice.VoiceViewModel.ViewModel.NoteEditor;
using Evritra.Voice.Localization.PresenterDisplay;
using Evritra.Voice.VoiceViewModel.Model.NoteEditor;
using Evritra.Voice.AIMeetingManager.Controls;

namespace Evritra.Voice.AIMeetingManager.Views.NoteEditor
{
    /// <summary>
    /// NoteEditorDetailPage.xaml 的交互逻辑
    /// </summary>
    public partial class NoteEditorDetailPage : Page
    {
        /// <summary>
        /// Used as the source tag on every Logger call in this page.
        /// </summary>
        private static string ClassName = "NoteEditorDetailPage";
        private NoteEditorViewModelPartial _viewModel = null;
        /// <summary>
        /// Holds the document's paragraphs in order and is kept index-aligned with _timeLines;
        /// clearing one without rebuilding the other breaks the playback lookups.
        /// </summary>
        private List<NoteEditorParagraph> _allParagraphs = new List<NoteEditorParagraph>();
        /// <summary>
        /// Stays null until the first fill; while it is null, the null-conditional lookups in the
        /// playback handlers find nothing.
        /// </summary>
        private List<TimeSpan?> _timeLines = null;
        /// <summary>
        /// Holds the last timeline strictly before the current playback position, or the first
        /// timeline when no earlier one exists.
        /// </summary>
        private TimeSpan? _preTimeLine = null;
        /// <summary>
        /// Holds the timeline of the paragraph last chosen by playback, so progress ticks inside
        /// the same paragraph neither scroll nor re-highlight.
        /// </summary>
        private TimeSpan? _curTimeLine = null;
        /// <summary>
        /// Remembers the highlighted paragraph so its IsHighLight can be cleared when another one
        /// takes over.
        /// </summary>
        private NoteEditorParagraph _preHightlightParagraph = null;

        public NoteEditorDetailPage()
        {
            InitializeComponent();

            // The view model is a shared singleton, so handlers attached here stay attached to it
            // until they are removed.
            _viewModel = ViewModelManager.Instance.NoteEditorViewModelInstance;
            this.DataContext = this._viewModel;
            // Stays false until the exit-window handler gets approval from BeforeLeaveAsync.
            _viewModel.CanAppExit = false;

            // BackBtn_Click detaches the first four of these handlers before navigating back.
            _viewModel.TranslatedEvent += _viewModel_TranslatedEvent;
            _viewModel.TranslateItemsCompleted += _viewModel_TranslateItemsCompleted;
            _viewModel.PlayDurationEvent += _viewModel_PlayDurationEvent;
            _viewModel.PlayFromPositionEvent += _viewModel_PlayFromPositionEvent;
            _viewModel.ExitWindowEvent += _viewModel_ExitWindowEvent;
        }

        /// <summary>
        /// Exits only when BeforeLeaveAsync returns true, meaning nothing changed, the note was
        /// saved, or changes were discarded; cancelling the dialog leaves CanAppExit false and the
        /// app running.
        /// </summary>
        private async void _viewModel_ExitWindowEvent(object sender, EventArgs e)
        {
            if (await BeforeLeaveAsync())
            {
                _viewModel.CanAppExit = true;
                ViewModelManager.Instance.ExitApplication(true);
            }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            //LUDP
            WELVOROLudp.Instance.Ludp_NoteEditor_Display("Detail");

            //窗口加载完后，调整窗口状态
            if (this.Parent is NavigationWindow window)
            {
                // Re-applies the current state through the switch helpers so the maximize button's
                // glyph and tooltip match the window.
                if (window.WindowState == WindowState.Normal)
                {
                    this.SwitchNormalWindowStatus(window);
                }
                else
                {
                    this.SwitchMaximizeWindowStatus(window);
                }
            }

            //默认显示原文+译文双语母版
            ComposeBothRB.IsChecked = true;
            // The bilingual layout is checked before the data loads, so the first fill shows both
            // source and target lines.
            this._viewModel.LoadDetailPageData();
        }

        /// <summary>
        /// Whitespace-only selections count as empty, so a click that leaves no real selection
        /// closes the edit popup.
        /// </summary>
        private void Page_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // null or empty
            if (string.IsNullOrWhiteSpace(EditorRTB.Selection.Text))
            {
                EditToolPopUp.IsOpen = false;
            }
        }

        private void SettingBtn_Click(object sender, RoutedEventArgs e)
        {
            ViewModelManager.Instance.ActivateSetting(ViewType.SettingV2, ViewType.NoteEditor);

        }

        /// <summary>
        /// Runs only when there is a back entry, and unsubscribes only after BeforeLeaveAsync
        /// agrees, so a cancelled leave keeps the page wired to the view model.
        /// </summary>
        private async void BackBtn_Click(object sender, RoutedEventArgs e)
        {
            if (this.NavigationService.CanGoBack)
            {
                if (await this.BeforeLeaveAsync())
                {
                    this._viewModel.TranslatedEvent -= _viewModel_TranslatedEvent;
                    this._viewModel.TranslateItemsCompleted -= _viewModel_TranslateItemsCompleted;
                    this._viewModel.PlayDurationEvent -= _viewModel_PlayDurationEvent;
                    this._viewModel.PlayFromPositionEvent -= _viewModel_PlayFromPositionEvent;
                    this.NavigationService.GoBack();
                }
            }
        }

        private void MinBtn_Click(object sender, RoutedEventArgs e)
        {
            (this.Parent as NavigationWindow).WindowState = WindowState.Minimized;
        }

        private void MaxBtn_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing when the page is not hosted directly in a NavigationWindow.
            if (!(this.Parent is NavigationWindow window))
                return;
            // Toggles the state; any state other than Normal is treated as maximized.
            if (window.WindowState == WindowState.Normal)
                this.SwitchMaximizeWindowStatus(window);
            else
                this.SwitchNormalWindowStatus(window);
        }

        private async void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            // The window closes only when BeforeLeaveAsync returns true; a cancelled save dialog
            // leaves it open.
            if (await this.BeforeLeaveAsync())
                (this.Parent as NavigationWindow).Close();
        }

        #region Toolsbar
        private void UndoBtn_Click(object sender, RoutedEventArgs e)
        {
            //LUDP
            WELVOROLudp.Instance.Ludp_NoteEditor_FunctionClick("Undo");
            // After undoing, focus goes back to the editor because clicking the toolbar button
            // moved it away.
            if (EditorRTB.CanUndo)
            {
                EditorRTB.Undo();
                EditorRTB.Focus();
            }
        }

        private void RedoBtn_Click(object sender, RoutedEventArgs e)
        {
            //LUDP
            WELVOROLudp.Instance.Ludp_NoteEditor_FunctionClick("Redo");
            if (EditorRTB.CanRedo)
            {
                EditorRTB.Redo();
                EditorRTB.Focus();
            }
        }

        private void DisplayModeBtn_Click(object sender, RoutedEventArgs e)
        {
            this.ComposePopup.IsOpen = !ComposePopup.IsOpen;
        }
        
        /// <summary>
        /// Exports the edited display text gathered from the paragraphs, not the items the view
        /// model first supplied.
        /// </summary>
        private void FileExportControl_ExportItemsClick(object sender, EventArgs e)
        {
            _viewModel.CreateExporTempFile(GetParagraphTextList());
        }
        #endregion

        #region AudioPlayer

        private void PlayerControl_AudioPlayStarted(object sender, EventArgs e)
        {
            //LUDP
            WELVOROLudp.Instance.Ludp_NoteEditor_FunctionClick("Play");

            // Audio-only notes have no paragraphs to track; for other notes the editor becomes
            // read-only and undo/redo are disabled, so the document cannot change while playback
            // highlighting walks it.
            if (!this._viewModel.NoteDetail.IsOnlyAudio)
            {
                this.EditorRTB.IsReadOnly = true;
                this.LockUndoRedoStackWhenPlaying();
            }
        }

        private void PlayerControl_AudioPlayEnded(object sender, EventArgs e)
        {
            // Restores editing and sets the undo/redo buttons from the editor's real
            // CanUndo/CanRedo instead of simply enabling them.
            if (!this._viewModel.NoteDetail.IsOnlyAudio)
            {
                this.EditorRTB.IsReadOnly = false;
                this.UnlockUndoRedoStack();
            }
        }

        private void PlayerControl_AudioPlayProgressChanged(object sender, TimeSpan e)
        {
            Logger.Instance.Info(ClassName, nameof(PlayerControl_AudioPlayProgressChanged), "Playing time is {0}", e);
            if (this._viewModel.NoteDetail == null || this._viewModel.NoteDetail.IsOnlyAudio)
                return;
            // TakeWhile stops at the first timeline not less than e, so ascending offsets are
            // assumed. Example: timelines [0s, 5s, 12s] and e = 7s give [0s, 5s], so the result is
            // 5s. A null offset also stops the scan, because comparing null with a value is false.
            this._preTimeLine = this._timeLines?.TakeWhile(p => p < e).ToList().LastOrDefault();
            // No earlier timeline means the position is at or before the first offset, or
            // _timeLines is still null; the first paragraph is shown in that case.
            if (!this._preTimeLine.HasValue)
            {
                this._preTimeLine = this._timeLines?.FirstOrDefault();
                this.ShowFirstPlayingParagraph();
            }
            else
                this.ShowPlayingParagraph(this._preTimeLine);
        }

        /// <summary>
        /// A null tuple is ignored; otherwise the start and end pass unchanged to the player.
        /// </summary>
        private void _viewModel_PlayDurationEvent(object sender, Tuple<TimeSpan?, TimeSpan?> e)
        {
            //LUDP
            WELVOROLudp.Instance.Ludp_NoteEditor_FunctionClick("Play");

            if (e == null)
                return;
            this.PlayerControl.PlayDuration(e.Item1, e.Item2);
        }

        private void _viewModel_PlayFromPositionEvent(object sender, TranslateItem translate)
        {
            //LUDP
            WELVOROLudp.Instance.Ludp_NoteEditor_FunctionClick("Play");

            if (translate == null)
                return;
            // The start snaps back to the last timeline strictly before the item's offset. With
            // [0s, 5s, 12s], an offset of 12s starts at 5s, and offsets of 5s or 0s start at zero;
            // when there are no timelines at all it also starts at zero.
            TimeSpan? start = translate.CurrentOffset;
            TimeSpan?[] earlierTimeLines = this._timeLines?.TakeWhile(p => p < start).ToArray();
            if (earlierTimeLines != null && earlierTimeLines.Length != 0)
                start = earlierTimeLines.LastOrDefault();
            else
                start = TimeSpan.Zero;
            PlayerControl.PlayFromPosition(start);
        }

        #endregion

        #region Paragraph Highlight

        /// <summary>
        /// Used when the position comes before every timeline; it scrolls to and highlights the
        /// first paragraph, and does nothing when the document is empty.
        /// </summary>
        private void ShowFirstPlayingParagraph()
        {
            Logger.Instance.Info(ClassName, nameof(ShowFirstPlayingParagraph), "Playing first");

            NoteEditorParagraph playParagraph = this._allParagraphs.FirstOrDefault();
            playParagraph?.BringIntoView();

            this.HighLightPlayText(playParagraph);
        }

        private void ShowPlayingParagraph(TimeSpan? timeSpan)
        {
            Logger.Instance.Info(ClassName, nameof(ShowPlayingParagraph), "Playing time is {0}", timeSpan);
            if (!timeSpan.HasValue) return;
            // IndexOf returns the first match, so duplicate offsets resolve to the earliest
            // paragraph.
            int index = this._timeLines.IndexOf(timeSpan);
            if (index < 0 || index > this._timeLines.Count - 1)
                return;
            // Picks the timeline after the one passed in, except at the end of the list. With [0s,
            // 5s, 12s], passing 5s (index 1) gives 12s, and passing 12s (the last) gives 12s
            // again.
            TimeSpan? willTimeLine = index == this._timeLines.Count - 1 ? this._timeLines.ElementAt<TimeSpan?>(index) : this._timeLines.ElementAt<TimeSpan?>(index + 1);
            Logger.Instance.Info(ClassName, nameof(ShowPlayingParagraph), "WillTimeLine time is {0}", willTimeLine);
            NoteEditorParagraph playParagraph;
            // Returning here when nothing changed keeps frequent progress ticks from scrolling the
            // view over and over.
            if (this._curTimeLine == willTimeLine)
                return;
            // The first paragraph whose TimeOffset matches is used; when none matches, nothing is
            // highlighted but _curTimeLine still moves forward.
            playParagraph = this._allParagraphs.FirstOrDefault(p => p.TimeOffset == willTimeLine);
            playParagraph?.BringIntoView();
            this._curTimeLine = willTimeLine;
            this.HighLightPlayText(playParagraph);
            Logger.Instance.Info(ClassName, nameof(ShowPlayingParagraph), "End");
        }
        #endregion

        #region Fill document
        private void _viewModel_TranslateItemsCompleted(object sender, System.Collections.ObjectModel.ObservableCollection<TranslateItem> items)
        {
            Logger.Instance.Info(ClassName, nameof(_viewModel_TranslateItemsCompleted), "Begin");
            if (items == null)
                return;
            // With UndoLimit at 0, clearing and refilling the document is not recorded as undoable
            // steps; the limit goes back to 20 once the rebuild is finished.
            this.EditorRTB.UndoLimit = 0;
            List<NoteEditorParagraph> paragraphList = this.GetParagraphs(items);
            // The document is cleared even when GetParagraphs returns null for an empty
            // collection, and then _allParagraphs and _timeLines keep their previous contents.
            this.EditorRTB.Document.Blocks.Clear();
            if (paragraphList != null)
            {
                this.EditorRTB.Document.Blocks.AddRange(paragraphList);
                // The first paragraph is highlighted in advance only for notes that support audio
                // and are not audio-only, matching the start of playback.
                if (this._viewModel.NoteDetail.IsSupportAudio && !this._viewModel.NoteDetail.IsOnlyAudio && this.EditorRTB.Document.Blocks.FirstBlock is NoteEditorParagraph firstBlock)
                {
                    firstBlock.IsHighLight = true;
                    this._preHightlightParagraph = firstBlock;
                }
                // Only NoteEditorParagraph blocks are collected here, and other block types are
                // skipped; _timeLines is then rebuilt in the same order.
                this._allParagraphs.Clear();
                foreach (Block block in this.EditorRTB.Document.Blocks)
                {
                    if (block is NoteEditorParagraph noteEditorParagraph)
                        this._allParagraphs.Add(noteEditorParagraph);
                }
                this._timeLines = this._allParagraphs.Select<NoteEditorParagraph, TimeSpan?>(p => p.TimeOffset).ToList<TimeSpan?>();
            }
            this.EditorRTB.UndoLimit = 20;
            this.RefreshUndoRedoStatus();
            Logger.Instance.Info(ClassName, nameof(_viewModel_TranslateItemsCompleted), "End");
        }

        private void Paragraph_PreviewMouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Logger.Instance.Info(ClassName, nameof(Paragraph_PreviewMouseRightButtonUp), "Begin");
            // Selection is ignored during playback. Otherwise the whole paragraph is selected, its
            // TranslateItem snapshot becomes the edit tool's command parameter, and the popup
            // opens either way.
            if (this.PlayerControl.IsPlaying || !(sender is NoteEditorParagraph noteEditorParagraph))
                return;
            TextPointer contentStart = noteEditorParagraph.ContentStart;
            TextPointer contentEnd = noteEditorParagraph.ContentEnd;
            if (contentStart != null && contentEnd != null)
            {
                this.EditorRTB.Selection.Select(contentStart, contentEnd);
                this.EditTool.CommandParameterObject = this.SelectionTextToTranslateItem(noteEditorParagraph);
            }
            this.EditToolPopUp.IsOpen = true;
        }

        private void EditorRTB_PreviewMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A left double-click on a paragraph starts playback through the same handler the view
            // model uses, so the start snaps to an earlier timeline.
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
                return;
            if (this.EditorRTB.CaretPosition.Paragraph is NoteEditorParagraph paragraph)
            {
                this._viewModel_PlayFromPositionEvent(null, new TranslateItem()
                {
                    CurrentOffset = paragraph.TimeOffset
                });
            }
            // Marking left double-clicks as handled stops the editor from doing its own word
            // selection.
            e.Handled = true;
        }

        private void EditorRTB_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter, Ctrl+V and Ctrl+X are blocked so no paragraph can be split or filled with
            // pasted structure. The Ctrl checks use equality, so they match Ctrl alone.
            if (e.Key == System.Windows.Input.Key.Return)
                e.Handled = true;
            if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.Control && e.Key == System.Windows.Input.Key.V)
                e.Handled = true;
            if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.Control && e.Key == System.Windows.Input.Key.X)
                e.Handled = true;
            // A selection whose text contains a newline crosses the LineBreak between the Source
            // and Target runs, or a paragraph boundary, and deleting it would merge them.
            if ((e.Key == System.Windows.Input.Key.Back || e.Key == System.Windows.Input.Key.Delete) && (this.EditorRTB.Selection.Text.Contains("\r\n") || this.EditorRTB.Selection.Text.Contains("\n")))
                e.Handled = true;
            // Backspace at the start of the first Source or Target run would join it with what
            // comes before it, so it is suppressed.
            if (e.Key == System.Windows.Input.Key.Back && this.InputPositionIsFirstOfRun(this.EditorRTB.CaretPosition.Paragraph as NoteEditorParagraph))
                e.Handled = true;
            // This inverted test returns early unless Delete is pressed at the end of a run, which
            // is the only case that falls through to be blocked.
            if (e.Key != System.Windows.Input.Key.Delete || !this.InputPositionIsLastOfRun(this.EditorRTB.CaretPosition.Paragraph as NoteEditorParagraph))
                return;
            e.Handled = true;
        }

        private void EditorRTB_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            this.RefreshUndoRedoStatus();
        }

        private void EditorRTB_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Order matters: the caret paragraph's display text is recomputed first, then the
            // paragraph list, then _timeLines from that list. Only the paragraph holding the caret
            // is recomputed.
            Logger.Instance.Info(ClassName, nameof(EditorRTB_TextChanged), "Paragraph text changed");
            this.EditToolPopUp.IsOpen = false;
            this.RefreshTextChangedParagraph();
            this.RefreshAllParagraphs();
            this._timeLines = this._allParagraphs.Select<NoteEditorParagraph, TimeSpan?>(p => p.TimeOffset).ToList<TimeSpan?>();
            this.RefreshUndoRedoStatus();
        }

        private void _viewModel_TranslatedEvent(object sender, TranslateItem translateItem)
        {
            Logger.Instance.Info(ClassName, nameof(_viewModel_TranslatedEvent), "Begin");
            if (translateItem == null)
                return;
            // Blocks are matched by Name, which GetParagraphs set to the item Id; SingleOrDefault
            // throws InvalidOperationException when two blocks share that name.
            Block block = this.EditorRTB.Document.Blocks.SingleOrDefault<Block>((p => p.Name == translateItem.Id));
            NoteEditorParagraph paragraph = block as NoteEditorParagraph;
            if (paragraph != null && paragraph.Inlines != null && paragraph.Inlines.Count > 0)
            {
                // An existing Target run is updated in place and its text copied to
                // DisplayTargetText; otherwise a LineBreak and a new Target run are appended to
                // match the layout built by GetParagraphs.
                Inline inline = paragraph.Inlines.FirstOrDefault((p => p?.Name == "Target"));
                if (inline is Run run)
                {
                    run.Text = translateItem.TargetText;
                    paragraph.DisplayTargetText = run.Text;
                }
                else
                {
                    paragraph.Inlines.Add(new LineBreak());
                    Run newRun = new Run(translateItem.TargetText);
                    newRun.Name = "Target";
                    paragraph.Inlines.Add(newRun);
                }
            }
            Logger.Instance.Info(ClassName, nameof(_viewModel_TranslatedEvent), "End");
        }
        #endregion

        #region EditorFunctionControl
        private void EditTool_DeleteClick(object sender, RoutedEventArgs e)
        {
            //LUDP
            WELVOROLudp.Instance.Ludp_NoteEditor_FunctionClick("Delete");

            // Clears the current selection, which the right-click handler set to the whole
            // paragraph's content.
            this.EditorRTB.Selection.Text = "";
        }

        private void EditTool_HighlightClick(object sender, RoutedEventArgs e)
        {
            //LUDP
            WELVOROLudp.Instance.Ludp_NoteEditor_FunctionClick("Highlight");

            foreach (Inline inline in this.EditorRTB.CaretPosition.Paragraph?.Inlines)
            {
            }
        }
        #endregion

        #region EditorToolControl
        private void EditToolPopUp_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Any mouse-up inside the popup closes it.
            EditToolPopUp.IsOpen = false;
        }
        #endregion

        #region Private Method

        private List<NoteEditorParagraph> GetParagraphs(System.Collections.ObjectModel.ObservableCollection<TranslateItem> translateItems)
        {
            Logger.Instance.Info(ClassName, nameof(GetParagraphs), "Begin");
            // Returns null for a null or empty collection, which the fill handler treats as an
            // empty document.
            if (translateItems == null || translateItems.Count <= 0)
                return null;
            List<NoteEditorParagraph> paragraphs = new List<NoteEditorParagraph>();
            foreach (TranslateItem translateItem in translateItems)
            {
                // The Source, LineBreak and Target inline order and the run names "Source" and
                // "Target" are what the caret checks, text refresh and translation update depend
                // on.
                NoteEditorParagraph paragraph = new NoteEditorParagraph(translateItem.SourceText, translateItem.TargetText)
                {
                    Name = translateItem.Id,
                    DisplaySourceText = translateItem.SourceText,
                    DisplayTargetText = translateItem.TargetText,
                    TimeOffset = translateItem.CurrentOffset,
                    SourceLanguage = translateItem.SourceLanguage,
                    TargetLanguage = translateItem.TargetLanguage,
                    TimeNow = translateItem.CurrentTime
                };
                paragraph.PreviewMouseRightButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.Paragraph_PreviewMouseRightButtonUp);
                // The shared style is applied only when the application resources define it;
                // otherwise the paragraph keeps its default style.
                if (Application.Current.TryFindResource("EditorParagraphStyle") is System.Windows.Style resource)
                    paragraph.Style = resource;
                Run sourceRun = new Run(translateItem.SourceText);
                sourceRun.Name = "Source";
                LineBreak newlineRun = new LineBreak();
                Run targetRun = new Run(translateItem.TargetText);
                targetRun.Name = "Target";
                paragraph.Inlines.Add(sourceRun);
                paragraph.Inlines.Add(newlineRun);
                paragraph.Inlines.Add(targetRun);
                paragraphs.Add(paragraph);
            }
            Logger.Instance.Info(ClassName, nameof(GetParagraphs), "End");
            return paragraphs;
        }

        /// <summary>
        /// Builds export and save items from the edited display text; unlike
        /// SelectionTextToTranslateItem, it does not copy the paragraph Name into Id.
        /// </summary>
        private List<TranslateItem> GetParagraphTextList()
        {
            Logger.Instance.Info(ClassName, nameof(GetParagraphTextList), "Begin");
            if (this._allParagraphs == null)
                return null;
            List<TranslateItem> textItems = new List<TranslateItem>();
            foreach (NoteEditorParagraph paragraph in this._allParagraphs)
            {
                TranslateItem translateItem = new TranslateItem()
                {
                    SourceLanguage = paragraph.SourceLanguage,
                    TargetLanguage = paragraph.TargetLanguage,
                    SourceText = paragraph.DisplaySourceText,
                    TargetText = paragraph.DisplayTargetText,
                    CurrentOffset = paragraph.TimeOffset,
                    CurrentTime = paragraph.TimeNow
                };
                textItems.Add(translateItem);
            }
            Logger.Instance.Info(ClassName, nameof(GetParagraphTextList), "End");
            return textItems;
        }

        private void HighLightPlayText(NoteEditorParagraph paragraph)
        {
            Logger.Instance.Info(ClassName, nameof(HighLightPlayText), "paragraph info: {0}", paragraph);
            // A null paragraph leaves the current highlight as it is, so at most one paragraph is
            // highlighted through this method.
            if (paragraph == null)
                return;
            if (this._preHightlightParagraph != null)
                this._preHightlightParagraph.IsHighLight = false;
            paragraph.IsHighLight = true;
            this._preHightlightParagraph = paragraph;
        }

        /// <summary>
        /// Buttons mirror the editor's own undo and redo stacks, and this runs after every key
        /// release, text change and document fill.
        /// </summary>
        private void RefreshUndoRedoStatus()
        {
            this.UndoBtn.IsEnabled = this.EditorRTB.CanUndo;
            this.RedoBtn.IsEnabled = this.EditorRTB.CanRedo;
        }

        /// <summary>
        /// Disables only the buttons; the editor's read-only flag, set during playback, already
        /// blocks edits.
        /// </summary>
        private void LockUndoRedoStackWhenPlaying()
        {
            this.UndoBtn.IsEnabled = false;
            this.RedoBtn.IsEnabled = false;
        }

        private void UnlockUndoRedoStack()
        {
            this.RefreshUndoRedoStatus();
        }

        private void RefreshAllParagraphs()
        {
            Logger.Instance.Info(ClassName, nameof(RefreshAllParagraphs), "Begin");
            this._allParagraphs.Clear();
            // Walks blocks through NextBlock and stops at the first block that is not a
            // NoteEditorParagraph, unlike the fill loop, which skips such blocks.
            for (NoteEditorParagraph paragraph = this.EditorRTB.Document.Blocks.FirstBlock as NoteEditorParagraph; paragraph != null; paragraph = paragraph.NextBlock as NoteEditorParagraph)
                this._allParagraphs.Add(paragraph);
            Logger.Instance.Info(ClassName, nameof(RefreshAllParagraphs), "End");
        }

        private void RefreshTextChangedParagraph()
        {
            Logger.Instance.Info(ClassName, nameof(RefreshTextChangedParagraph), "Begin");
            // Both display strings are rebuilt from scratch by joining every run named "Source" or
            // "Target", so text typed into a run split off from one of these still counts while it
            // keeps that name.
            if (this.EditorRTB.CaretPosition?.Paragraph is NoteEditorParagraph paragraph && paragraph.Inlines != null)
            {
                paragraph.DisplaySourceText = string.Empty;
                paragraph.DisplayTargetText = string.Empty;
                foreach (Inline inline in paragraph.Inlines)
                {
                    if (inline is Run run)
                    {
                        if (run.Name == "Source")
                            paragraph.DisplaySourceText += run.Text;
                        else if (run.Name == "Target")
                            paragraph.DisplayTargetText += run.Text;
                    }
                }
            }
            Logger.Instance.Info(ClassName, nameof(RefreshTextChangedParagraph), "End");
        }

        /// <summary>
        /// Takes a snapshot of the paragraph's current display text, offset and languages, and
        /// returns null for a null paragraph.
        /// </summary>
        private TranslateItem SelectionTextToTranslateItem(NoteEditorParagraph paragraph)
        {
            Logger.Instance.Info(ClassName, nameof(SelectionTextToTranslateItem), "Begin");

            if (paragraph == null)
                return null;
            TranslateItem selectedTranslateItem = new TranslateItem()
            {
                Id = paragraph.Name,
                CurrentOffset = paragraph.TimeOffset,
                SourceLanguage = paragraph.SourceLanguage,
                TargetLanguage = paragraph.TargetLanguage,
                SourceText = paragraph.DisplaySourceText,
                TargetText = paragraph.DisplayTargetText
            };
            Logger.Instance.Info(ClassName, nameof(SelectionTextToTranslateItem), "End");
            return selectedTranslateItem;
        }

        private async Task<bool> BeforeLeaveAsync()
        {
            Logger.Instance.Info(ClassName, nameof(BeforeLeaveAsync), "Leaving check");
            // Playback is stopped and the toast and popup are hidden before the change check, so
            // these run even when leaving is later cancelled.
            this.PlayerControl.StopAudio();
            this._viewModel.IsShowDetailPageToast = false;
            this.EditToolPopUp.IsOpen = false;
            // Returns true straight away when no paragraph reports IsChanged.
            if (!this.IsEditChanged())
                return true;
            if (!this._viewModel.NoteDetail.IsOnlyAudio)
            {
                // Items are captured before the dialog opens, so saving writes the text as it
                // stood at the prompt.
                List<TranslateItem> items = this.GetParagraphTextList();
                bool? result = ViewModelManager.Instance.ShowMessageDialogEvent(new VoiceViewModel.Model.ChangeViewEventArgs()
                {
                    ToView = ViewType.NoteEditorMsgBox,
                    Placement = EM_Placement.None,
                    MainMessage = StringResources.NoteEditor_SavePrompt,
                    MessageDialogType = Dialog_Type.WELVOROSaveNote,
                    Sender = this.Parent as Window,
                    YesBtn_Text = StringResources.Dialog_NoteEditor_Save
                });
                // A true result saves and then allows leaving, false discards the changes, and
                // null (cancel) keeps the user on the page.
                if (result == true)
                {
                    await this._viewModel.SaveToFileAsync(items);
                    return true;
                }
                if (result == false)
                    return true;
                if (!result.HasValue)
                    return false;
            }
            // Reached only when something changed and the note is audio-only, because every dialog
            // outcome above returns first.
            this._viewModel.NoteDetail = null;
            return true;
        }

        private bool InputPositionIsFirstOfRun(NoteEditorParagraph paragraph)
        {
            if (paragraph == null || paragraph.Inlines == null)
                return false;
            // The caret offset is compared with the ContentStart of the first Source run and the
            // first Target run; either run that is missing keeps its offset at -1.
            int positionOffset = this.GetTextPointerOffset(this.EditorRTB.CaretPosition);
            int sourceRunOffset = -1;
            int targetRunOffset = -1;
            bool sourceFirst = false;
            bool targetFirst = false;
            foreach (Inline inline in paragraph.Inlines)
            {
                if (inline is Run run)
                {
                    if (run.Name.Equals("Source") && !sourceFirst)
                    {
                        sourceFirst = true;
                        sourceRunOffset = this.GetTextPointerOffset(run.ContentStart);
                    }
                    else if (run.Name.Equals("Target") && !targetFirst)
                    {
                        targetFirst = true;
                        targetRunOffset = this.GetTextPointerOffset(run.ContentStart);
                    }
                }
            }
            return sourceRunOffset == positionOffset || targetRunOffset == positionOffset;
        }

        private bool InputPositionIsLastOfRun(NoteEditorParagraph paragraph)
        {
            if (paragraph == null || paragraph.Inlines == null)
                return false;
            // Returns true when the caret sits at the ContentEnd of any run in the paragraph, not
            // only the Source and Target runs.
            int positionOffset = this.GetTextPointerOffset(this.EditorRTB.CaretPosition);
            foreach (Inline inline in paragraph.Inlines)
            {
                if (inline is Run run && this.GetTextPointerOffset(run.ContentEnd) == positionOffset)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 通过反射获取pointer的属性值
        /// </summary>
        private int GetTextPointerOffset(TextPointer pointer)
        {
            // Reads the non-public instance property "Offset" through reflection; it returns -1
            // for a null pointer or when the property is not found, so the two pointers compared
            // are equal only if both are found.
            if (pointer == null)
                return -1;
            var prop = pointer.GetType().GetProperty("Offset", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            if (prop != null)
                return (int)prop.GetValue(pointer, null);
            return -1;
        }

        private bool IsEditChanged()
        {
            // Stops at the first block that is not a NoteEditorParagraph, like
            // RefreshAllParagraphs.
            for (NoteEditorParagraph paragraph = this.EditorRTB.Document.Blocks.FirstBlock as NoteEditorParagraph; paragraph != null; paragraph = paragraph.NextBlock as NoteEditorParagraph)
            {
                if (paragraph.IsChanged)
                    return true;
            }
            return false;
        }

        private void SwitchNormalWindowStatus(Window window)
        {
            // The glyph and tooltip then offer the opposite action, which is maximizing.
            window.WindowState = WindowState.Normal;
            this.MaxBtn.Content = "\uE64E";
            this.MaxBtn.ToolTip = StringResources.MaxSizeWindow;
        }

        private void SwitchMaximizeWindowStatus(Window window)
        {
            // The glyph and tooltip then offer restoring the window to normal size.
            window.WindowState = WindowState.Maximized;
            this.MaxBtn.Content = "\uE64F";
            this.MaxBtn.ToolTip = StringResources.NormalWindow;
        }
        #endregion
    }
}
