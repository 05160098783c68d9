/*
 * Defines an attached property that holds a CompoundStyle and, on every change, binds the
 * element's Style to that object, so markup sets the compound style once and the binding supplies
 * the actual Style.
 */
using System.Windows;
using System.Windows.Data;

namespace PortfolioManager.UI.AttachedProperty
{
    public class AttachCompoundStyle : DependencyObject
    {
        /// <summary>
        /// The default is null, and AttachedChanged runs on each change of the value.
        /// </summary>
        public static readonly DependencyProperty AttachedProperty =
            DependencyProperty.RegisterAttached("Attached", typeof(CompoundStyle), typeof(AttachCompoundStyle),
                new PropertyMetadata(null, AttachedChanged));


        public static CompoundStyle GetAttached(FrameworkElement obj)

        {

            return (CompoundStyle)obj.GetValue(AttachedProperty);

        }



        public static void SetAttached(FrameworkElement obj, CompoundStyle value)

        {

            obj.SetValue(AttachedProperty, value);

        }


        /// <summary>
        /// The target is cast to FrameworkElement, so the property works only on such elements; the
        /// binding path comes from StringResolver.
        /// </summary>
        private static void AttachedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var styleHolder = (FrameworkElement)d;
            var newValue = (CompoundStyle)e.NewValue;

            BindingHelper.Bind(styleHolder, FrameworkElement.StyleProperty, newValue,
                StringResolver.GetString(-997537752), null);
        }

    }
}
