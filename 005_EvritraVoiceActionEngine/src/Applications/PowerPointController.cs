/*
 * Drives a running PowerPoint through its COM automation model for voice commands: starting and
 * closing a slide show, stepping forward and back, jumping to a numbered slide, and playing or
 * pausing a named media shape. One shared instance holds the Application, the current
 * presentation, the slide show window and the current slide as COM references. Each public method
 * first refreshes what it needs, calling FindCurrentSlideShowWindow when no show window is held.
 * Navigation goes through the SlideShowView while a show runs, and otherwise selects slides in the
 * editing window. Temporary COM objects are released in finally blocks, and held fields are
 * released just before they are replaced. Most methods log exceptions and return -1, false or null
 * instead of throwing.
 */
using Evritra.Voice.ActionEngine.WindowManagement;
using Evritra.Voice.Common;
using Evritra.Voice.Localization.Skills;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Evritra.Voice.ActionEngine.Applications
{
    public partial class PowerPointController
    {

        /// <summary>
        /// COM Application object shared by every method. It stays null until CreateNewApplication
        /// sets it, and QuitPowerPointApplication releases it and sets it back to null.
        /// </summary>
        private Application _pptApplication;
        /// <summary>
        /// Presentation the controller works on. Several methods release it and take
        /// ActivePresentation again, so it can change between calls.
        /// </summary>
        private Presentation _presentation;
        /// <summary>
        /// Held slide show window. Null means no show is known, which makes callers run
        /// FindCurrentSlideShowWindow; _pptApplication_SlideShowEnd, CloseCurrentSlideShow and
        /// OnSlideShowBegin reset it.
        /// </summary>
        private SlideShowWindow _slideShowWindow;
        /// <summary>
        /// Slide that editing-mode navigation (NextSlide, PreveSlide) starts from. Both helpers
        /// return -1 while it is null.
        /// </summary>
        private Slide _currentSlide;

        /// <summary>
        /// Signed 32-bit form of HRESULT 0x800401E3, as the name states.
        /// </summary>
        private const int ERROR_HRESULT_0x800401E3_MK_E_UNAVAILABLE = -2147221021;

        /// <summary>
        /// Guards the first creation of _instance in Instance.
        /// </summary>
        private static object _lock = new object();
        static string ClassName = typeof(PowerPointController).Name;

        private static PowerPointController _instance;

        /// <summary>
        /// Slide count last read from a presentation. The bounds checks in NextSlideShowView,
        /// NextSlide and SelectSlideShowView compare against this stored value, not a fresh count,
        /// so it must be refreshed whenever the presentation changes.
        /// </summary>
        public int SlidesCount { get; set; }

        public event EventHandler AllPresentationClosed;

        public event EventHandler NewPresentationOpened;

        public static bool IsAvailable
        {
            get
            {
                try
                {
                    // GetTypeFromProgID returns null rather than throwing when the ProgID is not
                    // registered. So true means the PowerPoint COM class is registered, not that
                    // PowerPoint is running.
                    Type PPtype = Type.GetTypeFromProgID("PowerPoint.Application");
                    if (PPtype == null)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    Common.Logger.Instance.Error(ClassName, "IsAvailable", "Failed for {0}", new object[] { ex.Message });
                }
                return false;
            }
        }

        public static PowerPointController Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both passed the outer test from each
                // building one.
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new PowerPointController();
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to get an object. A failure in CreateNewApplication
        /// is only logged, so the instance still exists with a null _pptApplication; later methods
        /// try CreateNewApplication again.
        /// </summary>
        private PowerPointController()
        {
            Logger.Instance.Info(ClassName, "PowerPointController", "constructor begin");
            try
            {
                if (_pptApplication == null)
                {
                    CreateNewApplication(false);
                }
                
                Logger.Instance.Info(ClassName, "PowerPointController", "end");
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "PowerPointController", "Failed for {0}", new object[] { ex.Message });
            }
            Logger.Instance.Info(ClassName, "PowerPointController", "constructor end");
        }

        public void ActivePPT()
        {
            try
            {
                Logger.Instance.Info("PowerPointController", "ActivePPT", "Begin");
                // Activates the PowerPoint window only when no show window is held, so a running
                // show is never pushed behind the editing window. The navigation methods call this
                // after every successful move.
                if (_pptApplication != null&& _slideShowWindow == null)
                {
                    _pptApplication.Activate();
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("PowerPointController", "ActivePPT", "Failed for {0}", new object[] { ex.Message });
            }
        }

        /// <summary>
        /// Makes Pres the held presentation, records its slide count and tries to set
        /// _currentSlide, then raises NewPresentationOpened.
        /// </summary>
        private void _pptApplication_AfterPresentationOpen(Presentation Pres)
        {
            Logger.Instance.Info(ClassName, "_pptApplication_AfterPresentationOpen", "Begin");
            DocumentWindow docwindow = null;
            Selection selection = null;
            SlideRange range = null;
            Slides slides = null;
            SlideShowWindows showWindows = null;
            SlideShowView view = null;
            try
            {
                // The previous presentation reference is released before being overwritten, so its
                // COM reference is not left to the garbage collector.
                ReleaseObject(_presentation);
                _presentation = Pres;
                if (_presentation != null)
                {
                    slides = _presentation.Slides;
                    SlidesCount = slides.Count;
                }
                // First tries the editing window's selected slide. If any step throws, the catch
                // falls back to the current slide of the first slide show window. If Pres is null,
                // slides stays null, so slides.Count throws and the fallback runs.
                try
                {
                    docwindow = _pptApplication.ActiveWindow;
                    selection = docwindow.Selection;
                    range = selection.SlideRange;
                    int slidenumer = range.SlideNumber;
                    // Only a slide number from 1 to slides.Count is used as an index. For example,
                    // with 12 slides and number 0, _currentSlide is left as it was.
                    if (slidenumer > 0 && slidenumer <= slides.Count)
                    {
                        ReleaseObject(_currentSlide);
                        _currentSlide = slides[slidenumer];
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Error(ClassName, "CreateNewApplication", "deal with activeWindow failed for {0}", new object[] { ex.Message });
                    showWindows = _pptApplication.SlideShowWindows;
                    if (showWindows.Count > 0)
                    {
                        // SlideShowWindows is a 1-based COM collection, so index 1 is its first
                        // window.
                        view = showWindows[1].View;
                        ReleaseObject(_currentSlide);
                        _currentSlide = view.Slide;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "_pptApplication_AfterPresentationOpen", "Failed for {0}", new object[] { ex.Message });
            }
            finally
            {
                ReleaseObject(range);
                ReleaseObject(selection);
                ReleaseObject(slides);
                ReleaseObject(docwindow);
                ReleaseObject(view);
                ReleaseObject(showWindows);
            }
            // Raised after the finally block and outside both try blocks, so listeners are told
            // even when reading the slides or the selection failed.
            NewPresentationOpened?.Invoke(this, null);

            Logger.Instance.Info(ClassName, "_pptApplication_AfterPresentationOpen", "End");
        }

        /// <summary>
        /// 初始化 PPT
        /// </summary>
        public void Init()
        {
            Logger.Instance.Info(ClassName, "Init", "Begin");

            // Creates the application only when none is held, so repeated calls do not replace an
            // existing one.
            if (_pptApplication == null)
            {
                CreateNewApplication(false);
            }

            Logger.Instance.Info(ClassName, "Init", "End");
        }

        private void _pptApplication_SlideShowEnd(Presentation Pres) 
        {
            Logger.Instance.Info(ClassName, "_pptApplication_SlideShowEnd", "Begin");

            // The window is released and the field cleared, so the next command looks up a show
            // window again instead of using a closed one.
            ReleaseObject(_slideShowWindow);
            _slideShowWindow = null;

            Logger.Instance.Info(ClassName, "_pptApplication_SlideShowEnd", "End");
        }

        /// <summary>
        /// Wraps Marshal.ReleaseComObject, which decrements the runtime callable wrapper's
        /// reference count. A null object is skipped, and an exception, such as one for a non-COM
        /// argument, is only logged. Setting obj to null clears only the parameter, so callers null
        /// their own fields afterwards.
        /// </summary>
        private void ReleaseObject(object obj)
        {
            try
            {
                if (obj != null)
                {
                    Logger.Instance.Info(ClassName, "ReleaseObjec", "Begin and  obj is {0}", new object[] { obj.ToString() });
                    Marshal.ReleaseComObject(obj);
                }
                obj = null;
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "ReleaseObjec", "Failed for {0}", new object[] { ex.Message });
            }
        }

        /// <summary>
        /// Returns true only when OpenPresentation starts a show. When IsAvailable is false it
        /// returns false and leaves errorMessage as it was.
        /// </summary>
        public bool BeginSlideShow(LocalAppItem currentPPT, ref string errorMessage)
        {
            Logger.Instance.Info(ClassName, "BeginSlideShow", "Begin");
            bool result = false;
            if (IsAvailable)
            {
                // An empty name means no PowerPoint process was running or it had no document
                // window, and that is reported as no open file.
                string fileName = FindTopPPTFile();

                if (!string.IsNullOrEmpty(fileName))
                {
                    // Only the held field is checked; no lookup of show windows is made here.
                    if (_slideShowWindow != null)
                    {
                        errorMessage = SpeechStrings.Slides_AlreadyShown;
                        result = false;
                    }
                    else
                    {
                        result = OpenPresentation(fileName, ref errorMessage);
                    }
                }
                else
                {
                    errorMessage = SpeechStrings.Slides_NoOpenPPTFile;
                    result = false;
                }
            }

            Logger.Instance.Info(ClassName, "BeginSlideShow", "End");
            return result;
        }
        /// <summary>
        /// Runs the show for the active presentation.
        /// fileName is only logged; the presentation that runs is not chosen by it.
        /// </summary>
        private bool OpenPresentation(string fileName, ref string errorMessage)
        {
            Logger.Instance.Info(ClassName, "OpenPresentation", "FileName is {0}" ,new object[] { fileName });

            SlideShowSettings settings = null;
            Microsoft.Office.Interop.PowerPoint.Slides slides = null;
            bool result = false;
            try
            {
                // Tries once to create the application. If it is still null afterwards, the
                // no-file message is returned.
                if (_pptApplication == null)
                {
                    CreateNewApplication(false);
                }
                if (_pptApplication == null)
                {
                    Logger.Instance.Info(ClassName, "OpenPresentation", "No open ppt file.");
                    errorMessage = SpeechStrings.Slides_NoOpenPPTFile;
                    return false;
                }
                if (_pptApplication != null)
                {
                    // With zero presentations the message is set but result stays false, and no
                    // show is started.
                    if(_pptApplication.Presentations.Count == 0)
                    {
                        errorMessage = SpeechStrings.Slides_NoOpenPPTFile;
                    }
                    else if (_presentation == null)
                    {
                        if(_pptApplication.ActivePresentation != null)
                        {
                            _presentation = _pptApplication.ActivePresentation;
                            slides = _presentation.Slides;
                            SlidesCount = slides.Count;
                            int[] SlideIndex = new int[SlidesCount];
                            for (int i = 0; i < SlidesCount; i++)
                            {
                                SlideIndex[i] = i + 1;
                            }

                            settings = _presentation.SlideShowSettings;
                            // SlideShowSettings.Run starts the show, and result becomes true only
                            // if it returns without throwing.
                            settings.Run();
                            result = true;
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        ReleaseObject(_presentation);
                        _presentation = _pptApplication.ActivePresentation;
                        slides = _presentation.Slides;
                        SlidesCount = slides.Count;
                        int[] SlideIndex = new int[SlidesCount];
                        for (int i = 0; i < SlidesCount; i++)
                        {
                            SlideIndex[i] = i + 1;
                        }

                        settings = _presentation.SlideShowSettings;
                        settings.Run();
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "OpenPresentation", "Failed for {0}", new object[] { ex.Message });
            }
            finally
            {
                // Only the temporary collection and settings are released; _presentation stays
                // held for later commands.
                ReleaseObject(slides);
                ReleaseObject(settings);
            }
            Logger.Instance.Info(ClassName, "OpenPresentation", "end");

            return result;
        }

        /// <summary>
        /// Ends the held or found show through its view's Exit. The finally block then always
        /// clears the show window and quits PowerPoint if no presentations remain open.
        /// </summary>
        public bool CloseCurrentSlideShow(LocalAppItem _currentPPT, ref string errorMsg)
        {
            Logger.Instance.Info(ClassName, "CloseCurrentSlideShow", "Begin");
            bool result = true;
            // When IsAvailable is false this returns before the try, so errorMsg is untouched and
            // PowerPoint is not quit.
            if (!IsAvailable)
                return false;

            SlideShowView sView = null;
            Microsoft.Office.Interop.PowerPoint.Presentations ps = null;
            try
            {
                if (_pptApplication == null)
                {
                    CreateNewApplication(false);
                }
                // This return still runs the finally block, but the quit check there is skipped
                // because _pptApplication is null.
                if (_pptApplication == null)
                {
                    errorMsg = SpeechStrings.Slides_NoPPTFilesBeingShown;
                    return false;
                }

                if (_slideShowWindow == null)
                {
                    FindCurrentSlideShowWindow();
                }
                if (_slideShowWindow != null)
                {
                    sView = _slideShowWindow.View;
                    sView.Exit();
                }
                else
                {
                    errorMsg = SpeechStrings.Slides_NoPPTFilesBeingShown;
                    result = false;
                }
                
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "CloseCurrentSlideShow", "Failed for {0}", new object[] { ex.Message });
                result = false;
            }
            finally
            {
                // Runs after success, failure or the early return, so _slideShowWindow is always
                // null when the method ends.
                ReleaseObject(sView);
                ReleaseObject(_slideShowWindow);
                _slideShowWindow = null;
                if (_pptApplication != null)
                {
                    ps = _pptApplication.Presentations;
                    // Quits only when the show's file was the last open presentation. With one or
                    // more still open, PowerPoint is left running and only the collection
                    // reference is released.
                    if(ps.Count == 0)
                    {
                        ReleaseObject(ps);
                        QuitPowerPointApplication();
                    }
                    else
                    {
                        ReleaseObject(ps);
                    }
                }
            }

            Logger.Instance.Info(ClassName, "CloseCurrentSlideShow", "End");
            return result;
        }

        /// <summary>
        /// Asks PowerPoint to quit and drops every held COM reference. Then every process named
        /// PowerPoint, or else PowerPnt, is killed. Returns false only if Quit threw; the cleanup
        /// runs either way.
        /// </summary>
        private bool QuitPowerPointApplication()
        {
            Logger.Instance.Info(ClassName, "QuitPowerPointApplication", "End");
            bool result = true;
            try
            {
                if (_pptApplication != null)
                {
                    _pptApplication.Quit();
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "QuitPowerPointApplication", "Failed for {0}", new object[] { ex.Message });
                result = false;
            }
            finally
            {
                // Held references are released and nulled before the forced collection, so the
                // runtime no longer keeps these COM objects alive.
                ReleaseObject(_currentSlide);
                _currentSlide = null;
                ReleaseObject(_presentation);
                _presentation = null;
                ReleaseObject(_pptApplication);
                _pptApplication = null;
                // Collect followed by WaitForPendingFinalizers lets the finalizers of any
                // unreferenced COM wrappers run before the process check.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                
                // POWERPNT is PowerPoint's executable name. Processes named PowerPoint are used
                // first, and PowerPnt ones only when none of the first name exist.
                if (Process.GetProcessesByName("PowerPoint").Length > 0 || Process.GetProcessesByName("PowerPnt").Length > 0 )
                {
                    Process[] first = Process.GetProcessesByName("PowerPoint");
                    if (first.Length == 0)
                    {
                        first = Process.GetProcessesByName("PowerPnt");
                    }
                    // Every process in the list is killed, not only the one behind
                    // _pptApplication. A failed kill is logged and the loop moves on.
                    foreach (Process process in first)
                    {
                        try
                        {
                            process.Kill();
                        }
                        catch (Exception ex)
                        {
                            Logger.Instance.Error(ClassName, "QuitPowerPointApplication", "Kill failed for {0}", new object[] { ex.Message });
                        }
                    }
                }
            }
            

            Logger.Instance.Info(ClassName, "QuitPowerPointApplication", "End");
            return result;
        }

        /// <summary>
        /// Stores Wn as the held show window, makes ActivePresentation the held presentation and
        /// refreshes SlidesCount, so later navigation checks bounds against the running deck.
        /// </summary>
        private void OnSlideShowBegin(SlideShowWindow Wn)
        {

            Logger.Instance.Info(ClassName, "OnSlideShowBegin", "Begin and showwindow is {0}", new object[] { Wn.ToString() });

            Microsoft.Office.Interop.PowerPoint.Slides pptSlides =null;
            
            try
            {
                // Wn is kept, not released, because later commands use it through
                // _slideShowWindow.
                _slideShowWindow = Wn;
                ReleaseObject(_presentation);
                _presentation = _pptApplication.ActivePresentation;
                pptSlides = _presentation.Slides;
                SlidesCount = pptSlides.Count;
                int[] nArray = new int[SlidesCount];
                for (int i = 0; i < SlidesCount; i++)
                {
                    nArray[i] = i + 1;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "OnSlideShowBegin", "Failed for {0}", new object[] { ex.Message });
            }
            finally
            {
                ReleaseObject(pptSlides);
            }

            Logger.Instance.Info(ClassName, "OnSlideShowBegin", "End");
        }

        /// <summary>
        /// Returns the 1-based position of the current slide, or -1 when PowerPoint is unavailable
        /// or any step fails.
        /// </summary>
        public int GetCurrentSlideShowIndex()
        {
            Logger.Instance.Info(ClassName, "GetCurrentSlideShowIndex", "Begin");
            int current = -1;
            DocumentWindow doc = null;
            Selection selection = null;
            SlideRange range = null;
            Microsoft.Office.Interop.PowerPoint.Slides slides = null;
            SlideShowView sView = null;
            Microsoft.Office.Interop.PowerPoint.Slide slide = null;
            try
            {
                if (IsAvailable)
                {
                    if (_slideShowWindow == null)
                    {
                        Logger.Instance.Info(ClassName, "GetCurrentSlideShowIndex", "SlideShowWindow is null, try to find it");
                        FindCurrentSlideShowWindow();
                    }
                    if (_slideShowWindow != null)
                    {
                        Logger.Instance.Info(ClassName, "GetCurrentSlideShowIndex", "SlideShowWindow found, and get current index of SlideShowWindow");
                        sView = _slideShowWindow.View;
                        // During a show, CurrentShowPosition is the position within the running
                        // show.
                        current = sView.CurrentShowPosition;
                    }
                    else
                    {
                        Logger.Instance.Info(ClassName, "GetCurrentSlideShowIndex", "Unable to find SlideShowWindow.");
                        // Without a show, the index comes from the editing window's selection. The
                        // held presentation and SlidesCount are refreshed, and _currentSlide is
                        // set so that NextSlide and PreveSlide start from here.
                        if (_pptApplication != null)
                        {
                            Logger.Instance.Info(ClassName, "GetCurrentSlideShowIndex", "PPT.Application found, try to get current index.");
                            ReleaseObject(_presentation);
                            _presentation = _pptApplication.ActivePresentation;
                            slides = _presentation.Slides;
                            SlidesCount = slides.Count;
                            doc = _pptApplication.ActiveWindow;
                            selection = doc.Selection;
                            range = selection.SlideRange;
                            int slideNumber = range.SlideNumber;
                            // The selection's slide number indexes Slides, and that slide's
                            // SlideIndex is returned. For example, a selection on slide 3 of 8
                            // gives 3, and _currentSlide becomes slides[3].
                            slide = slides[slideNumber];
                            current = slide.SlideIndex;
                            ReleaseObject(_currentSlide);
                            _currentSlide = slides[current];
                        }
                        else
                        {
                            Logger.Instance.Info(ClassName, "GetCurrentSlideShowIndex", "Unable to find PPT.Application.");
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "GetCurrentSlideShowIndex", "Failed for {0}", new object[] { ex.Message });
            }
            finally
            {
                // Only temporaries are released; _presentation and _currentSlide stay held.
                ReleaseObject(slide);
                ReleaseObject(range);
                ReleaseObject(selection);
                ReleaseObject(doc);
                ReleaseObject(slides);
                ReleaseObject(sView);
            }
            Logger.Instance.Info(ClassName, "GetCurrentSlideShowIndex", "End and current Index is: {0}", new object[] { current });
            return current;
        }

        /// <summary>
        /// Advances one slide and returns the new 1-based position, or -1 on failure.
        /// </summary>
        public int NextSlideShowView()
        {
            Logger.Instance.Info(ClassName, "NextSlideShowView", "Begin");
            
            int current = -1;
            SlideShowView sView = null;
            try
            {
                if (IsAvailable)
                {
                    if(_slideShowWindow == null)
                    {
                        FindCurrentSlideShowWindow();
                    }
                    if (_slideShowWindow != null)
                    {
                        sView = _slideShowWindow.View;
                        // Next is called only while the position is below SlidesCount. With
                        // SlidesCount 10 at position 10, nothing moves and 10 is still returned.
                        // This depends on SlidesCount matching the shown deck.
                        if (sView.CurrentShowPosition < SlidesCount)
                        {
                            sView.Next();
                        }
                        current = sView.CurrentShowPosition;
                        ReleaseObject(_currentSlide);
                        // _currentSlide follows the show, so editing-mode navigation after the
                        // show ends starts from this slide.
                        _currentSlide = sView.Slide;
                    }
                    else
                    {
                        // No show is running, so the next slide is selected in the editing window
                        // instead.
                        current = NextSlide();
                    }
                }
            }
            catch(Exception ex)
            {
                Logger.Instance.Error(ClassName, "NextSlideShowView", "Failed for {0}", new object[] { ex.Message });
            }
            finally
            {
                ReleaseObject(sView);
            }
            Logger.Instance.Info(ClassName, "NextSlideShowView", "End");
            // Any non-negative result, including an unchanged position, brings PowerPoint to the
            // front through ActivePPT.
            if (current >= 0)
            {
                ActivePPT();
            }
            return current;
        }

        /// <summary>
        /// Selects the slide after _currentSlide in the editing window and returns its index.
        /// Returns -1 when no presentation or current slide is held, or when already on the last
        /// slide.
        /// </summary>
        private int NextSlide()
        {
            Logger.Instance.Info(ClassName, "NextSlide", "End");
            int index = -1;
            Microsoft.Office.Interop.PowerPoint.Slides slides = null;
            Microsoft.Office.Interop.PowerPoint.Slide targetSlide = null;
            try
            {
                if (IsAvailable)
                {
                    if(_pptApplication == null)
                    {
                        CreateNewApplication(false);
                    }
                    if (_pptApplication != null && _presentation != null && _currentSlide != null)
                    {
                        // Worked case: SlideIndex 4 with SlidesCount 5 gives nextIndex 5, which is
                        // selected and returned. From slide 5, nextIndex 6 exceeds the count and
                        // -1 comes back.
                        int nextIndex = _currentSlide.SlideIndex + 1;
                        if (nextIndex <= SlidesCount)
                        {
                            slides = _presentation.Slides;
                            ReleaseObject(_currentSlide);
                            // _currentSlide is kept as the new position, and targetSlide is
                            // fetched for Select and released in the finally block.
                            _currentSlide = slides[nextIndex];
                            targetSlide = slides[nextIndex];
                            targetSlide.Select();
                            index = nextIndex;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Info(ClassName, "NextSlide", "Failed for {0}",new object[] { ex.Message });
            }
            finally
            {
                ReleaseObject(slides);
                ReleaseObject(targetSlide);
            }
            Logger.Instance.Info(ClassName, "NextSlide", "End and index is {0}" ,new object[] { index } );
            return index;
        }

        /// <summary>
        /// Moves back one slide and returns the new 1-based position, or -1 on failure.
        /// </summary>
        public int PrevSlideShowView()
        {
            Logger.Instance.Info(ClassName, "PrevSlideShowView", "Begin");
            int current = -1;
            SlideShowView sView = null;
            try
            {
                if (IsAvailable)
                {
                    if (_slideShowWindow == null)
                    {
                        FindCurrentSlideShowWindow();
                    }
                    if (_slideShowWindow != null)
                    {
                        sView = _slideShowWindow.View;
                        // Previous is called only above position 1, so on the first slide the
                        // method returns 1 without moving. Unlike NextSlideShowView, this path
                        // leaves _currentSlide unchanged.
                        if (sView.CurrentShowPosition > 1)
                        {
                            sView.Previous();
                        }
                        current = sView.CurrentShowPosition;
                    }
                    else
                    {
                        // No show is running, so the previous slide is selected in the editing
                        // window.
                        current = PreveSlide();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "PrevSlideShowView", "Failed for {0}", new object[] { ex.Message });
            }
            finally
            {
                ReleaseObject(sView);
            }
            Logger.Instance.Info(ClassName, "PrevSlideShowView", "End and index is {0}", new object[] { current });
            if (current >= 0)
            {
                ActivePPT();
            }
            return current;
        }

        /// <summary>
        /// Mirror of NextSlide: selects the slide before _currentSlide. Returns -1 on slide 1 or
        /// when no presentation or current slide is held.
        /// </summary>
        private int PreveSlide()
        {
            Logger.Instance.Info(ClassName, "PreveSlide", "begin");
            int index = -1;
            Microsoft.Office.Interop.PowerPoint.Slides slides = null;
            Microsoft.Office.Interop.PowerPoint.Slide targetSlide = null;
            try
            {
                if (IsAvailable)
                {
                    if(_pptApplication == null)
                    {
                        CreateNewApplication(false);
                    }
                    if (_pptApplication != null && _presentation != null && _currentSlide != null)
                    {
                        // Worked case: SlideIndex 2 gives preIndex 1, which is selected.
                        // SlideIndex 1 gives 0, which fails the check, so -1 is returned.
                        int preIndex = _currentSlide.SlideIndex - 1;
                        if (preIndex >= 1)
                        {
                            slides = _presentation.Slides;
                            ReleaseObject(_currentSlide);
                            _currentSlide = slides[preIndex];
                            targetSlide = slides[preIndex];
                            targetSlide.Select();
                            index = preIndex;
                        }
                    }
                    

                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Info(ClassName, "PreveSlide", "Failed for {0}", new object[] { ex.Message});
            }
            finally
            {
                ReleaseObject(targetSlide);
                ReleaseObject(slides);
            }
            Logger.Instance.Info(ClassName, "PreveSlide", "End and index is {0}",new object[] { index});
            return index;
        }

        /// <summary>
        /// Jumps to the 1-based slide index and returns the resulting position, or -1 when the
        /// index is outside 1 to SlidesCount or the jump fails.
        /// </summary>
        public int SelectSlideShowView(int index)
        {
            Logger.Instance.Info(ClassName, "SelectSlideShowView", "begin");
            int newIndex = -1;
            SlideShowView sView = null;
            Microsoft.Office.Interop.PowerPoint.Slides slides = null;
            try
            {
                if (IsAvailable)
                {
                    if (_pptApplication == null)
                    {
                        CreateNewApplication(false);
                    }
                    if(_pptApplication == null)
                    {
                        // Returning from inside the try still runs the finally block, and
                        // ActivePPT is skipped because -1 is returned.
                        return newIndex;
                    }
                    if (_slideShowWindow == null)
                    {
                        FindCurrentSlideShowWindow();
                    }
                    if (_slideShowWindow != null)
                    {
                        // The bound uses the stored SlidesCount. With SlidesCount 8, index 9 or 0
                        // leaves -1.
                        if (index <= SlidesCount && index > 0)
                        {
                            sView = _slideShowWindow.View;
                            // GotoSlide is passed msoFalse for its reset flag. The returned value
                            // is read back from the view rather than assumed to equal index.
                            sView.GotoSlide(index, MsoTriState.msoFalse);
                            newIndex = sView.CurrentShowPosition;
                        }
                    }
                    else if (index <= SlidesCount && index > 0)
                    {
                        // Editing path: both held references are released first, then the
                        // presentation is retaken from ActivePresentation and the requested slide
                        // becomes _currentSlide before it is selected.
                        ReleaseObject(_currentSlide);
                        ReleaseObject(_presentation);
                        _presentation = _pptApplication.ActivePresentation;
                        slides = _presentation.Slides;
                        _currentSlide = slides[index];
                        slides[index].Select();
                        newIndex = _currentSlide.SlideIndex;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "SelectSlideShowView", "Failed for {0}", new object[] { ex.Message });
            }
            finally
            {
                ReleaseObject(sView);
                ReleaseObject(slides);
            }
            Logger.Instance.Info(ClassName, "SelectSlideShowView", "End and newIndex is {0}", new object[] { newIndex });
            if (newIndex >= 0)
            {
                ActivePPT();
            }
            return newIndex;
        }

        /// <summary>
        /// Plays the first shape on the current show slide whose name matches videoName, ignoring
        /// case. Nothing happens when no show window can be found.
        /// </summary>
        public void PlayVideo(string videoName)
        {
            Logger.Instance.Info(ClassName, "PlayVideo", "Begin and videoName is {0}.", new object[] {videoName});
            if (!IsAvailable)
            {
                return;
            }
            if (_slideShowWindow == null)
            {
                FindCurrentSlideShowWindow();
            }
            if (_slideShowWindow == null)
            {
                return;
            }
            // The view, slide number and slide are obtained before the try, so an exception from
            // these calls reaches the caller instead of being logged.
            SlideShowView sView = _slideShowWindow.View;
            int slideNumber = sView.CurrentShowPosition;
            
            // Uses _presentation, which is assumed to be the shown presentation; when none is held,
            // the show window's presentation is taken.
            if (_presentation == null)
            {
                _presentation = _slideShowWindow.Presentation;
            }
            Microsoft.Office.Interop.PowerPoint.Slides pptSlides = _presentation.Slides;
            Microsoft.Office.Interop.PowerPoint.Slide slide = pptSlides[slideNumber];
            Microsoft.Office.Interop.PowerPoint.Shapes shapes= null;
            try
            {
                if (slide != null)
                {
                    if (slide.Shapes != null)
                    {
                        shapes = slide.Shapes;
                        // Shapes is 1-based. The loop stops at the first matching name, and a null
                        // videoName throws inside the try, where it is logged.
                        for (int i = 1; i <= shapes.Count; i++)
                        {
                            if (shapes[i].Name.ToLower() == videoName.ToLower())
                            {
                                Microsoft.Office.Interop.PowerPoint.Shape sharp = shapes[i];
                                string name = sharp.Name;
                                // The player is looked up by the shape's Id through the show view,
                                // which is how media in a running show is controlled.
                                Microsoft.Office.Interop.PowerPoint.Player player = sView.Player(sharp.Id);
                                if (player != null)
                                {
                                    player.Play();
                                }
                                Marshal.ReleaseComObject(sharp);
                                sharp = null;
                                Marshal.ReleaseComObject(player);
                                player = null;
                                break;
                            }
                        }
                    } 
                }
            }
            catch(Exception ex)
            {
                Logger.Instance.Error(ClassName, "PlayVideo", "Failed for {0}", new object[] { ex.Message });
            }
            finally
            {
                // Releases the temporaries, including the view. _presentation is kept, even when
                // it was just taken from the show window.
                ReleaseObject(shapes);
                ReleaseObject(slide);
                ReleaseObject(pptSlides);
                ReleaseObject(sView);
            }
            
            Logger.Instance.Info(ClassName, "PlayVideo", "End.");
        }

        /// <summary>
        /// Same lookup as PlayVideo but calls Pause on the matching shape's player. Only the slide
        /// is released afterwards, and no end entry is logged.
        /// </summary>
        public void PausePlayVideo(string videoName)
        {
            Logger.Instance.Info(ClassName, "PausePlayVideo", "Begin and videoName is {0}.", new object[] { videoName });
            if (!IsAvailable)
            {
                return;
            }
            if (_slideShowWindow == null)
            {
                FindCurrentSlideShowWindow();
            }
            if (_slideShowWindow == null)
            {
                return;
            }
            SlideShowView sView = _slideShowWindow.View;
            int slideNumber = sView.CurrentShowPosition;
            if (_presentation == null)
            {
                _presentation = _slideShowWindow.Presentation;
            }
            Microsoft.Office.Interop.PowerPoint.Slides pptSlides = _presentation.Slides;
            Microsoft.Office.Interop.PowerPoint.Slide slide = pptSlides[slideNumber];
            try
            {
                if (slide != null)
                {
                    if (slide.Shapes != null)
                    {
                        // The shape count is read once before the loop, and slide.Shapes is
                        // fetched again on each pass.
                        int count = slide.Shapes.Count;
                        for (int i = 1; i <= count; i++)
                        {
                            if (slide.Shapes[i].Name.ToLower() == videoName.ToLower())
                            {
                                Microsoft.Office.Interop.PowerPoint.Shape sharp = slide.Shapes[i];
                                string name = sharp.Name;
                                Microsoft.Office.Interop.PowerPoint.Player player = sView.Player(sharp.Id);
                                if (player != null)
                                {
                                    player.Pause();
                                }
                                Marshal.ReleaseComObject(sharp);
                                sharp = null;
                                Marshal.ReleaseComObject(player);
                                player = null;
                                break;
                            }
                        }
                    } 
                }

            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "PausePlayVideo", "Failed for {0}", new object[] { ex.Message });
            }
            finally
            {
                Marshal.ReleaseComObject(slide);
            }

            return;
        }

        /// <summary>
        /// Returns the WindowManager wrapper for the running show's window handle, or null when
        /// there is no application or show, or when a call throws.
        /// </summary>
        public WindowWrapper GetPresentingWindow()
        {
            try
            {
                if(_pptApplication == null)
                {
                    CreateNewApplication(false);
                }
                if(_pptApplication == null)
                {
                    Logger.Instance.Warn(ClassName, "GetPresentingWindow", "No PPT file is being shown.");
                    return null;
                }
                if (_slideShowWindow == null)
                {
                    FindCurrentSlideShowWindow();
                }
                if (_slideShowWindow != null)
                {
                    // HWND is an integer property, so it is wrapped in an IntPtr for the window
                    // lookup.
                    return WindowManager.Instance.GetWindow(new IntPtr(_slideShowWindow.HWND));
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "GetPresentingWindow", "GetPresentingHWND failed, exception=" + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Returns the full path of the presentation in PowerPoint's first document window, or an
        /// empty string when none is found or a call fails.
        /// </summary>
        private string FindTopPPTFile()
        {
            Logger.Instance.Info(ClassName, "FindTopPPTFile", "Begin");
            string fileName = "";
            DocumentWindows windows = null;
            DocumentWindow window = null;
            Presentation presentation = null;
            try
            {
                // PowerPoint is queried only when a process named PowerPoint or PowerPnt is
                // already running; otherwise the empty name is returned without calling
                // CreateNewApplication.
                if (Process.GetProcessesByName("PowerPoint").Length > 0 || Process.GetProcessesByName("PowerPnt").Length > 0)
                {
                    if (_pptApplication == null)
                    {
                        CreateNewApplication(false);
                    }
                    if (_pptApplication != null)
                    {
                        windows = _pptApplication.Windows;
                        if(windows.Count > 0)
                        {
                            // Windows is a 1-based COM collection, so index 1 is its first
                            // document window.
                            window = windows[1];
                            presentation = window.Presentation;
                            fileName = presentation.FullName;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "FindTopPPTFile", ex.Message);
            }
            finally
            {
                ReleaseObject(windows);
                ReleaseObject(window);
                ReleaseObject(presentation);
            }
            Logger.Instance.Info(ClassName, "FindTopPPTFile", "End and fileName is {0}", new object[] { fileName });
            return fileName;
        }

        /// <summary>
        /// Sets _slideShowWindow to the first slide show window when at least one exists. Otherwise
        /// the field keeps its value, so callers test it again after calling.
        /// </summary>
        private void FindCurrentSlideShowWindow()
        {
            Logger.Instance.Info(ClassName, "FindCurrentSlideShowWindow", "Begin");
            SlideShowWindows windows = null;
            try
            {
                // No COM call is made unless a PowerPoint or PowerPnt process is running.
                if (Process.GetProcessesByName("PowerPoint").Length > 0 || Process.GetProcessesByName("PowerPnt").Length > 0)
                {
                    if (_pptApplication == null)
                    {
                        Logger.Instance.Info(ClassName, "FindCurrentSlideShowWindow", "PPT.Application is null, try to create an new instance.");
                        CreateNewApplication(false);
                    }
                    if (_pptApplication != null)
                    {
                        windows = _pptApplication.SlideShowWindows;
                        Logger.Instance.Info(ClassName, "FindCurrentSlideShowWindow", string.Format("SlideShowWindows.Count={0}", windows?.Count));
                        if (windows.Count >= 1)
                        {
                            // The window taken from the collection is kept in the field; only the
                            // collection itself is released in the finally block.
                            _slideShowWindow = windows[1];
                        }
                    }
                    else
                    {
                        Logger.Instance.Info(ClassName, "FindCurrentSlideShowWindow", "Unable to get PPT.Application");
                    }
                    
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "FindCurrentSlideShowWindow", "Failed for {0}", new object[] { ex.Message });
            }
            finally
            {
                ReleaseObject(windows);
            }
            Logger.Instance.Info(ClassName, "FindCurrentPresentFile", "end");
        }
    }
}
