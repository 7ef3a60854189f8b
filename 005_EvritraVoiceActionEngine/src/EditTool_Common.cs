/*
 * Builds a drawing-tool description from a list of parsed enum options, fills in a default tool
 * type and color, and exposes localized names and related colors for it. The Tool constructor
 * scans the options, with the last ToolType and the last ToolColor winning. It then applies
 * defaults: a color with no tool means Pen, Pen or Pencil with no color means Black, and
 * Highlighter with no color means Yellow. Localized strings come from EditTool.ResourceManager.
 * The culture for these lookups is held in one static field that every constructor call
 * overwrites, so all instances share the culture of the most recently built Tool.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Evritra.Voice.Common;
using Evritra.Voice.Localization.UIAutomation;

namespace Evritra.Voice.ActionEngine
{
    /// <summary>
    /// A common file used to analyze an EditTool command.
    /// </summary>
    public static class EditTool_Common
    {
        #region Private fields

        private const string ClassName = nameof(EditTool_Common);

        /// <summary>
        /// Maps a main color to its related colors for Alternates and LocalizedColorAlternates. The
        /// map is not symmetric: Magenta lists only Pink, while Pink lists Magenta and LightPink.
        /// Black, DarkGray, Lavendar, LightGray, Tan and White are not keys, so they have no
        /// alternates.
        /// </summary>
        private static readonly Dictionary<ToolColor, List<ToolColor>> AlternatesMap = new Dictionary<ToolColor, List<ToolColor>>()
        {
            { ToolColor.Aqua, new List<ToolColor>() { ToolColor.Cyan }},
            { ToolColor.Aquamarine, new List<ToolColor>() { ToolColor.Turquoise }},
            { ToolColor.Blue, new List<ToolColor>() { ToolColor.LightBlue, ToolColor.DarkBlue }},
            { ToolColor.Brown, new List<ToolColor>() { ToolColor.DarkYellow }},
            { ToolColor.Cyan, new List<ToolColor>() { ToolColor.Aqua }},
            { ToolColor.DarkBlue, new List<ToolColor>() { ToolColor.Navy, ToolColor.Blue }},
            { ToolColor.DarkGreen, new List<ToolColor>() { ToolColor.Olive, ToolColor.Green }},
            { ToolColor.DarkPurple, new List<ToolColor>() { ToolColor.Indigo, ToolColor.Purple, ToolColor.Violet }},
            { ToolColor.DarkRed, new List<ToolColor>() { ToolColor.Red }},
            { ToolColor.DarkYellow, new List<ToolColor>() { ToolColor.Brown }},
            { ToolColor.Gray, new List<ToolColor>() { ToolColor.LightGray, ToolColor.DarkGray }},
            { ToolColor.Green, new List<ToolColor>() { ToolColor.Lime, ToolColor.LightGreen, ToolColor.DarkGreen }},
            { ToolColor.Indigo, new List<ToolColor>() { ToolColor.Purple, ToolColor.DarkPurple }},
            { ToolColor.LightBlue, new List<ToolColor>() { ToolColor.Blue }},
            { ToolColor.LightGreen, new List<ToolColor>() { ToolColor.Green }},
            { ToolColor.LightOrange, new List<ToolColor>() { ToolColor.Orange }},
            { ToolColor.LightPink, new List<ToolColor>() { ToolColor.Pink, ToolColor.Magenta }},
            { ToolColor.LightRed, new List<ToolColor>() { ToolColor.Red }},
            { ToolColor.LightYellow, new List<ToolColor>() { ToolColor.Yellow }},
            { ToolColor.Lime, new List<ToolColor>() { ToolColor.Green }},
            { ToolColor.Magenta, new List<ToolColor>() { ToolColor.Pink }},
            { ToolColor.Maroon, new List<ToolColor>() { ToolColor.DarkRed, ToolColor.Brown }},
            { ToolColor.Navy, new List<ToolColor>() { ToolColor.DarkBlue, ToolColor.Blue }},
            { ToolColor.Olive, new List<ToolColor>() { ToolColor.DarkGreen, ToolColor.Green }},
            { ToolColor.Orange, new List<ToolColor>() { ToolColor.LightOrange }},
            { ToolColor.Pink, new List<ToolColor>() { ToolColor.Magenta, ToolColor.LightPink }},
            { ToolColor.Purple, new List<ToolColor>() { ToolColor.Lavendar, ToolColor.Indigo, ToolColor.DarkPurple, ToolColor.Violet }},
            { ToolColor.Red, new List<ToolColor>() { ToolColor.LightRed, ToolColor.DarkRed, ToolColor.Rose }},
            { ToolColor.Rose, new List<ToolColor>() { ToolColor.Red }},
            { ToolColor.Silver, new List<ToolColor>() { ToolColor.LightGray }},
            { ToolColor.Turquoise, new List<ToolColor>() { ToolColor.Aquamarine }},
            { ToolColor.Violet, new List<ToolColor>() { ToolColor.Purple, ToolColor.Indigo, ToolColor.DarkPurple, }},
            { ToolColor.Yellow, new List<ToolColor>() { ToolColor.LightYellow, ToolColor.DarkYellow }},
        };

        #endregion

        /// <summary>
        /// Represents a drawing tool with an optional color.
        /// </summary>
        public class Tool
        {
            /// <summary>
            /// This is static, so every Tool instance shares it. Building a new Tool changes the
            /// culture used by the localized properties of Tools built earlier.
            /// </summary>
            private static CultureInfo _currentCulture;
            /// <summary>
            /// Caches LocalizedColorAlternates after its first read. When the color has alternates,
            /// the cached value is a deferred Select query. Its strings are therefore looked up
            /// again on each enumeration, using whatever CurrentCulture is at that moment.
            /// </summary>
            private IEnumerable<string> _localizedColorAlternates;

            /// <summary>
            /// The optional type of tool.
            /// </summary>
            public ToolType? Type { get; }

            /// <summary>
            /// Convenience property that looks up the localized string for this tool type.
            /// </summary>
            public string LocalizedType
            {
                get
                {
                    // A tool with no type has no resource key to look up, so null is returned
                    // instead.
                    if (!Type.HasValue)
                    {
                        return null;
                    }

                    // The resource key is the enum member name, so ToolType.Highlighter is looked
                    // up as "Highlighter". Renaming an enum member changes the key.
                    return EditTool.ResourceManager.GetString(Type.Value.ToString(), CurrentCulture);
                }
            }

            /// <summary>
            /// Tests to see if the speficied tool is some kind of pen.
            /// </summary>
            public bool IsPenType => Type == ToolType.Pen || Type == ToolType.Pencil || Type == ToolType.Highlighter;

            /// <summary>
            /// The most recent culture info used to look up localized strings in this class.
            /// </summary>
            internal static CultureInfo CurrentCulture
            {
                get => _currentCulture;
                set
                {
                    // Assigning the culture that is already stored does nothing.
                    if (value == _currentCulture)
                    {
                        return;
                    }
                    else
                    {
                        _currentCulture = value;
                    }
                }
            }

            /// <summary>
            /// The optional color of the tool.
            /// </summary>
            public ToolColor? Color { get; }

            /// <summary>
            /// Convenience property that looks up the localized string for this tool color.
            /// </summary>
            public string LocalizedColor
            {
                get
                {
                    // There is no color to translate, so the result is null rather than an empty
                    // string.
                    if (!Color.HasValue)
                    {
                        return null;
                    }

                    // As with LocalizedType, the key is the member name, so ToolColor.DarkBlue is
                    // looked up as "DarkBlue".
                    return EditTool.ResourceManager.GetString(Color.Value.ToString(), CurrentCulture);
                }
            }

            /// <summary>
            /// Describes alternate tool colors based on the main tool color.
            /// </summary>
            public IEnumerable<ToolColor> Alternates
            {
                get
                {
                    // Returns null when there is no color, but an empty list when a color has no
                    // map entry. Callers must handle both cases.
                    if (!Color.HasValue)
                    {
                        return null;
                    }

                    // For Blue this returns the map's own list, LightBlue and DarkBlue. For Black
                    // it returns a new empty list.
                    return AlternatesMap.TryGetValue(Color.Value, out var alternates) ? alternates : new List<ToolColor>(0);
                }
            }

            /// <summary>
            /// The colors of the alternates, but in localized form.
            /// </summary>
            public IEnumerable<string> LocalizedColorAlternates => _localizedColorAlternates ?? (_localizedColorAlternates = Color.HasValue && AlternatesMap.ContainsKey(Color.Value) ? AlternatesMap[Color.Value]?.Select(c => EditTool.ResourceManager.GetString(c.ToString(), CurrentCulture)) : new List<string>(0));

            /// <summary>
            /// Options that are neither ToolType nor ToolColor are skipped. The color defaults
            /// below rely on the type already settled by the earlier step, which turns a bare color
            /// into Pen.
            /// </summary>
            internal Tool(List<Enum> toolOptionList, CultureInfo currentCulture)
            {
                // The culture is stored before anything else so the properties read the culture
                // passed to this constructor, at least until another Tool is constructed.
                CurrentCulture = currentCulture;
                // A later option overwrites an earlier one of the same kind. For example, [Blue,
                // Highlighter, Red] yields Type Highlighter and Color Red.
                foreach (var option in toolOptionList)
                {
                    if (option is ToolType type)
                    {
                        Type = type;
                    }

                    if (option is ToolColor color)
                    {
                        Color = color;
                    }
                }

                // Color given without specifying Tool means Pen
                if (!Type.HasValue && Color.HasValue)
                {
                    // Example: [Green] alone yields Type Pen and Color Green. Because of this
                    // step, a color is never left without a type.
                    Type = ToolType.Pen;
                    Logger.Instance.Debug(ClassName, nameof(Tool), $"Color given without specifying tool: defaulting to {Type}");
                }

                // Not specifying color
                if (!Color.HasValue)
                {
                    // Pen or Pencil defaults to Black
                    if (Type.HasValue && (Type == ToolType.Pen || Type == ToolType.Pencil))
                    {
                        // Example: [Pencil] yields Color Black. Eraser, Lasso, Panning and Type
                        // keep a null Color, and an empty option list leaves both Type and Color
                        // null.
                        Color = ToolColor.Black;
                        Logger.Instance.Debug(ClassName, nameof(Tool), $"Pen/Pencil given without specifying color: defaulting to {Color}");
                    }

                    // Highlighter defaults to Yellow
                    else
                    {
                        // Only Highlighter reaches this default. For example, [Highlighter] yields
                        // Color Yellow.
                        if (Type.HasValue && Type == ToolType.Highlighter)
                        {
                            Color = ToolColor.Yellow;
                            Logger.Instance.Debug(ClassName, nameof(Tool), $"Highlighter given without specifying color: defaulting to {Color}");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Valid colors for drawing tools.
        /// </summary>
        public enum ToolColor
        {
            /// <summary>
            /// Member names are used as resource keys for localized colors. They are also the keys
            /// of AlternatesMap.
            /// </summary>
            Aqua,
            Aquamarine,
            Black,
            Blue,
            Brown,
            Cyan,
            DarkBlue,
            DarkGray,
            DarkGreen,
            DarkPurple,
            DarkRed,
            DarkYellow,
            Gray,
            Green,
            Indigo,
            Lavendar,
            LightBlue,
            LightGreen,
            LightGray,
            LightOrange,
            LightPink,
            LightRed,
            LightYellow,
            Lime,
            Magenta,
            Maroon,
            Navy,
            Olive,
            Orange,
            Pink,
            Purple,
            Red,
            Rose,
            Silver,
            Tan,
            Turquoise,
            Violet,
            White,
            Yellow
        }

        /// <summary>
        /// Valid tool types for EditTool.
        /// </summary>
        public enum ToolType
        {
            /// <summary>
            /// Member names are used as resource keys for LocalizedType. IsPenType treats Pen,
            /// Pencil and Highlighter as pens.
            /// </summary>
            Eraser,
            Highlighter,
            Lasso,
            Panning,
            Pen,
            Pencil,
            Type,
        }
    }
}
