/*
 * Adds per-state images and brushes to a WPF Button, along with content margin and image size, all
 * as dependency properties that a control template can bind to. The static constructor registers
 * every property and points the default style key at this type. Missing state images fall back to
 * ImageNormal in two ways. Setting ImageNormal copies it into ImageDisabled if that is still null.
 * Applying the template copies it into any of Disabled, Hover or Pressed that is still null.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZalsaBex.Controls
{
    internal class ImageButton : Button
    {
        public static readonly DependencyProperty ImageNormalProperty;

        public static readonly DependencyProperty ImageHoverProperty;

        public static readonly DependencyProperty ImagePressedProperty;

        public static readonly DependencyProperty ImageDisabledProperty;

        public static readonly DependencyProperty ForegroundNormalProperty;

        public static readonly DependencyProperty ForegroundPressedProperty;

        public static readonly DependencyProperty ForegroundHoverProperty;

        public static readonly DependencyProperty ForegroundDisabledProperty;

        public static readonly DependencyProperty ContentMarginProperty;

        public static readonly DependencyProperty ImageWidthProperty;

        public static readonly DependencyProperty ImageHeightProperty;

        static ImageButton()
        {
            // Only ImageNormal gets a change callback; the other images and all four brushes
            // default to null and get no fallback from this class.
            ImageNormalProperty = DependencyProperty.Register("ImageNormal", typeof(ImageSource), typeof(ImageButton), new PropertyMetadata(null, ImageNormal_OnPropertyChanged));

            ImageHoverProperty = DependencyProperty.Register("ImageHover", typeof(ImageSource), typeof(ImageButton), new PropertyMetadata(null));

            ImagePressedProperty = DependencyProperty.Register("ImagePressed", typeof(ImageSource), typeof(ImageButton), new PropertyMetadata(null));

            ImageDisabledProperty = DependencyProperty.Register("ImageDisabled", typeof(ImageSource), typeof(ImageButton), new PropertyMetadata(null));

            ForegroundNormalProperty = DependencyProperty.Register("ForegroundNormal", typeof(Brush), typeof(ImageButton), new PropertyMetadata(null));

            ForegroundPressedProperty = DependencyProperty.Register("ForegroundPressed", typeof(Brush), typeof(ImageButton), new PropertyMetadata(null));

            ForegroundHoverProperty = DependencyProperty.Register("ForegroundHover", typeof(Brush), typeof(ImageButton), new PropertyMetadata(null));

            ForegroundDisabledProperty = DependencyProperty.Register("ForegroundDisabled", typeof(Brush), typeof(ImageButton), new PropertyMetadata(null));

            // default(Thickness) is zero on all four sides, so the content gets no extra margin
            // unless one is set.
            ContentMarginProperty = DependencyProperty.Register("ContentMargin", typeof(Thickness), typeof(ImageButton), new PropertyMetadata(default(Thickness)));

            // Width and height both start at 0.0, and no code in this class reads or changes them.
            ImageWidthProperty = DependencyProperty.Register("ImageWidth", typeof(double), typeof(ImageButton), new PropertyMetadata(0.0));

            ImageHeightProperty = DependencyProperty.Register("ImageHeight", typeof(double), typeof(ImageButton), new PropertyMetadata(0.0));

            // Makes WPF look up a default style keyed by ImageButton rather than Button; without
            // it the control keeps the plain Button template, and nothing would display these
            // properties.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageButton), new FrameworkPropertyMetadata(typeof(ImageButton)));
        }

        public ImageSource ImageNormal
        {
            get
            {
                return (ImageSource)GetValue(ImageNormalProperty);
            }
            set
            {
                SetValue(ImageNormalProperty, value);
            }
        }

        /// <summary>
        /// Fills ImageDisabled the first time ImageNormal gets an image. Example: set ImageNormal
        /// to A while ImageDisabled is null, and ImageDisabled becomes A. Then set ImageNormal to
        /// B: ImageDisabled is no longer null, so it stays A.
        /// </summary>
        private static void ImageNormal_OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ImageButton))
            {
                return;
            }
            var imageButton = d as ImageButton;
            // A null NewValue fails the ImageSource test, so clearing ImageNormal never clears
            // ImageDisabled.
            if(imageButton.ImageDisabled==null && e.NewValue is ImageSource)
            {
                imageButton.ImageDisabled = e.NewValue as ImageSource;
            }
        }

        public ImageSource ImageHover
        {
            get
            {
                return (ImageSource)GetValue(ImageHoverProperty);
            }
            set
            {
                SetValue(ImageHoverProperty, value);
            }
        }

        public ImageSource ImagePressed
        {
            get
            {
                return (ImageSource)GetValue(ImagePressedProperty);
            }
            set
            {
                SetValue(ImagePressedProperty, value);
            }
        }

        public ImageSource ImageDisabled
        {
            get
            {
                return (ImageSource)GetValue(ImageDisabledProperty);
            }
            set
            {
                SetValue(ImageDisabledProperty, value);
            }
        }

        public Brush ForegroundNormal
        {
            get
            {
                return (Brush)GetValue(ForegroundNormalProperty);
            }
            set
            {
                SetValue(ForegroundNormalProperty, value);
            }
        }

        public Brush ForegroundPressed
        {
            get
            {
                return (Brush)GetValue(ForegroundPressedProperty);
            }
            set
            {
                SetValue(ForegroundPressedProperty, value);
            }
        }

        public Brush ForegroundHover
        {
            get
            {
                return (Brush)GetValue(ForegroundHoverProperty);
            }
            set
            {
                SetValue(ForegroundHoverProperty, value);
            }
        }

        public Brush ForegroundDisabled
        {
            get
            {
                return (Brush)GetValue(ForegroundDisabledProperty);
            }
            set
            {
                SetValue(ForegroundDisabledProperty, value);
            }
        }

        public Thickness ContentMargin
        {
            get
            {
                return (Thickness)GetValue(ContentMarginProperty);
            }
            set
            {
                SetValue(ContentMarginProperty, value);
            }
        }

        public double ImageWidth
        {
            get
            {
                return (double)GetValue(ImageWidthProperty);
            }
            set
            {
                SetValue(ImageWidthProperty, value);
            }
        }

        public double ImageHeight
        {
            get
            {
                return (double)GetValue(ImageHeightProperty);
            }
            set
            {
                SetValue(ImageHeightProperty, value);
            }
        }

        /// <summary>
        /// Runs after base.OnApplyTemplate, so the template is in place before the fallbacks are
        /// set. The fallbacks copy ImageNormal's value at this moment into any state image that is
        /// still null. If the template is applied again, already-filled images are left as they
        /// are. A later change to ImageNormal does not reach Hover or Pressed.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // If ImageNormal is also null here, each assignment just stores null again and the
            // state stays empty.
            if (ImageDisabled == null)
            {
                ImageDisabled = ImageNormal;
            }
            if (ImageHover == null)
            {
                ImageHover = ImageNormal;
            }
            if (ImagePressed == null)
            {
                ImagePressed = ImageNormal;
            }
        }
    }
}
