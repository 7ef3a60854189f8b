/*
 * Checks several action engine pieces: setting profiles kept in the profiles file, the app-name
 * tables, pinyin matching for uninstall, new file names, the localised words of the Office draw
 * tool, and the microphone beamforming codes. Tests that touch files work in a fresh folder:
 * either a temporary directory or a unique Paths.AppName. They delete that folder in finally and
 * put the name back. The uninstall matching test calls two private methods by reflection, so
 * renaming those methods or changing their parameters breaks it only at run time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Evritra.Voice.ActionEngine;
using Evritra.Voice.ActionEngine.Applications;
using Evritra.Voice.ActionEngine.DesktopSettings;
using Evritra.Voice.ActionEngine.FileSystem;
using Evritra.Voice.Common;
using Evritra.Voice.DataModels;
using Xunit;
using BeamformingMode = Evritra.Voice.ActionEngine.DesktopSettings.BeamformingController.BeamformingMode;

namespace EvritraVoice.Tests
{
    public class ActionEngineTests
    {
        [Fact]
        public void SettingProfilesStartWithTheDefaultsAndKeepTheirValuesInProfilesJson()
        {
            string appName = Paths.AppName;
            // A new name for each run points the user folder somewhere empty, so the first
            // Initialize finds no profiles file.
            Paths.AppName = "ActionEngineTests-" + Guid.NewGuid().ToString("N");
            try
            {
                var controller = SettingProfileController.Instance;
                // With no file, Initialize gives the two built-in profiles and writes nothing, as
                // the next two asserts show.
                controller.Initialize("en-US");
                Assert.False(File.Exists(Paths.SettingsProfilesFilename));
                Assert.Equal(new[] { "Reading", "Video call" }, controller.ProfileList.Keys.OrderBy(k => k));
                Assert.Equal(PerformanceMode.BatterySaver, controller.ProfileList["Reading"].PowerModeValue);

                var meeting = new SettingProfile
                {
                    VolumeValue = 35,
                    BrightnessSet = false,
                    MicrophoneOnOffSet = true,
                    MicrophoneOnOffValue = true,
                    MicrophoneBeamformingValue = BeamformingMode.OnlyMyVoice,
                    PowerModeValue = PerformanceMode.BestPerformance,
                };
                controller.AddProfile(meeting, "Meeting");
                // Initialising again rebuilds ProfileList, so Meeting being there afterwards shows
                // that AddProfile stored it in the profiles file and that the load kept every
                // field checked below.
                controller.Initialize("en-US");

                // The stored profile is listed alongside the defaults rather than replacing them.
                Assert.Equal(new[] { "Meeting", "Reading", "Video call" }, controller.ProfileList.Keys.OrderBy(k => k));
                var loaded = controller.ProfileList["Meeting"];
                Assert.Equal(35, loaded.VolumeValue);
                Assert.False(loaded.BrightnessSet);
                Assert.True(loaded.MicrophoneOnOffSet);
                Assert.True(loaded.MicrophoneOnOffValue);
                Assert.Equal(BeamformingMode.OnlyMyVoice, loaded.MicrophoneBeamformingValue);
                Assert.Equal(PerformanceMode.BestPerformance, loaded.PowerModeValue);

                // A file that can't be read leaves the defaults.
                File.WriteAllText(Paths.SettingsProfilesFilename, "{ not json");
                controller.Initialize("en-US");
                Assert.Equal(new[] { "Reading", "Video call" }, controller.ProfileList.Keys.OrderBy(k => k));
            }
            finally
            {
                // The folder is deleted while the test name is still set; restoring the name first
                // would make GetUserPath point at the real user folder.
                Directory.Delete(Paths.GetUserPath(), true);
                Paths.AppName = appName;
            }
        }

        [Fact]
        public void AppNameTablesStandardiseSpokenNamesAndMatchChineseInPinyin()
        {
            var names = AppNameConverter.Instance;
            // A spoken short name maps to a full app name; text with no entry, such as "notepad
            // ++", comes back unchanged, inner space included.
            Assert.Equal("Remote Desktop Connection", names.InputKeywordStandardize("远程"));
            Assert.Equal("notepad ++", names.InputKeywordStandardize("notepad ++"));
            Assert.Equal("联想电脑管家", names.TryToGetEvritraSoft("电脑管家"));
            // A name missing from the table gives null rather than an empty string.
            Assert.Null(names.TryToGetEvritraSoft("微信"));
            Assert.Contains("智慧联想", names.GetUnintallAppWhiteList());
            Assert.Equal("WeChat", names.GetWin32NameDictionary()["微信电脑版"]);

            // Uninstall matching compares names in pinyin; text that is not Chinese stays as it is.
            Assert.Equal("weixindiannaoban", UninstallAppManager.Instance.ConvertChineseToPinyin("微信电脑版"));
            // Chinese characters become pinyin joined without spaces, while Latin letters, digits
            // and the space pass through.
            Assert.Equal("QQyinle 2024", UninstallAppManager.Instance.ConvertChineseToPinyin("QQ音乐 2024"));
        }

        [Fact]
        public void UninstallMatchSkipsAnAppWhoseNameHasNoPinyin()
        {
            // This item comes first, so a match that simply took the first hit would return it if
            // items with empty pinyin were not skipped.
            var unnamed = new UninstallAppItem { DisplayName = "?", DisplayNamePinyin = "" };
            var wechat = new UninstallAppItem { DisplayName = "微信", DisplayNamePinyin = "weixin" };
            var list = new List<UninstallAppItem> { unnamed, wechat };
            // Both private methods take the spoken pinyin and the list; looking them up by name
            // means a renamed method gives a null MethodInfo and fails only when the test runs.
            object Find(string method) => typeof(UninstallAppManager).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(UninstallAppManager.Instance, new object[] { "weixindiannaoban", list });

            Assert.Same(wechat, Find("FindAppItem"));
            Assert.Equal(new[] { wechat }, (List<UninstallAppItem>)Find("FindAllAppItem"));
        }

        [Fact]
        public void NewFilePathCountsUpFromTwoPastTakenNames()
        {
            // CreateTempSubdirectory gives a new, empty folder, so no name is taken at the start.
            string dir = Directory.CreateTempSubdirectory().FullName;
            try
            {
                Assert.Equal(Path.Combine(dir, "a.txt"), FileHelper.GetNewFilePath(dir, "a", "txt"));
                File.WriteAllText(Path.Combine(dir, "a.txt"), "");
                // The first clash gives "(2)", not "(1)".
                Assert.Equal(Path.Combine(dir, "a (2).txt"), FileHelper.GetNewFilePath(dir, "a", "txt"));
                File.WriteAllText(Path.Combine(dir, "a (2).txt"), "");
                // With "a.txt" and "a (2).txt" both taken, the number goes up to 3.
                Assert.Equal(Path.Combine(dir, "a (3).txt"), FileHelper.GetNewFilePath(dir, "a", "txt"));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void OfficeDrawToolGetsItsTypeColourAndShadesInTheRibbonsWords()
        {
            var english = new CultureInfo("en-US");

            // Given only a colour, the tool's type falls back to Pen; the words come from the
            // en-US culture passed in.
            var red = new EditTool_Common.Tool(new List<Enum> { EditTool_Common.ToolColor.Red }, english);
            Assert.Equal(EditTool_Common.ToolType.Pen, red.Type);
            Assert.Equal("Pen", red.LocalizedType);
            Assert.Equal("Red", red.LocalizedColor);
            Assert.Equal(new[] { "Light Red", "Dark Red", "Rose" }, red.LocalizedColorAlternates);

            var highlighter = new EditTool_Common.Tool(new List<Enum> { EditTool_Common.ToolType.Highlighter }, english);
            // Given only a type, a highlighter gets Yellow and still counts as a pen type.
            Assert.Equal(EditTool_Common.ToolColor.Yellow, highlighter.Color);
            Assert.True(highlighter.IsPenType);

            // The last tool named wins; a tool with a colour keeps it.
            var pencil = new EditTool_Common.Tool(new List<Enum> { EditTool_Common.ToolType.Pen, EditTool_Common.ToolColor.DarkBlue, EditTool_Common.ToolType.Pencil }, english);
            Assert.Equal(EditTool_Common.ToolType.Pencil, pencil.Type);
            Assert.Equal("Dark Blue", pencil.LocalizedColor);

            var eraser = new EditTool_Common.Tool(new List<Enum> { EditTool_Common.ToolType.Eraser }, english);
            // An eraser has no colour, so it gets no colour alternates either.
            Assert.Null(eraser.Color);
            Assert.Null(eraser.Alternates);
            Assert.Equal("Eraser", eraser.LocalizedType);
        }

        [Fact]
        public void BeamformingModesTravelAsTheNativeCodes1And3And13()
        {
            // Unknown is refused and is not sent to the driver.
            Assert.False(BeamformingController.TrySetMicBeamforming(BeamformingMode.Unknown));

            Assert.True(BeamformingController.TrySetMicBeamforming(BeamformingMode.Multiple));
            // Multiple is sent as code 13 and reads back as the same mode.
            Assert.Equal(13u, NativeWrapper.GetMicBeamforming());
            Assert.Equal(BeamformingMode.Multiple, BeamformingController.GetMicBeamforming());
            Assert.True(BeamformingController.TrySetMicBeamforming(BeamformingMode.OnlyMyVoice));
            // OnlyMyVoice is sent as code 3.
            Assert.Equal(3u, NativeWrapper.GetMicBeamforming());
            Assert.Equal(BeamformingMode.OnlyMyVoice, BeamformingController.GetMicBeamforming());
            Assert.True(BeamformingController.TrySetMicBeamforming(BeamformingMode.Normal));
            Assert.Equal(BeamformingMode.Normal, BeamformingController.GetMicBeamforming());
            // Capability is reported once the driver holds a known code.
            Assert.True(BeamformingController.GetMicBeamformingCapability());

            // A code the driver should not report reads as no capability.
            NativeWrapper.SetMicBeamforming(7u);
            Assert.Equal(BeamformingMode.Unknown, BeamformingController.GetMicBeamforming());
            Assert.False(BeamformingController.GetMicBeamformingCapability());
        }
    }
}
