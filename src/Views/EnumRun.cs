/*
 * A text run that shows an enum value's display text, with its description as the tooltip. Both
 * are looked up in EnumDisplayCache each time the bindable EnumValue dependency property changes.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Documents;
#pragma warning disable 1591
namespace Views
{
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    public sealed class EnumRun : Run
    {
        public static readonly DependencyProperty EnumValueProperty =
            DependencyProperty.Register( "EnumValue", typeof( Enum ), typeof( EnumRun ),
                new FrameworkPropertyMetadata( null, OnEnumValueChanged ) );

        public Enum EnumValue
        {
            get => (Enum)GetValue( EnumValueProperty );
            set => SetValue( EnumValueProperty, value );
        }

        private static void OnEnumValueChanged( DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e )
        {
            var run = (EnumRun)dependencyObject;

            // Setting the value to null leaves the previous Text and ToolTip in place rather than
            // clearing them.
            if ( run.EnumValue != null )
            {
                var tooltipInfo = EnumDisplayCache.GetEnumDisplay( run.EnumValue );
                run.Text = tooltipInfo.Display;
                run.ToolTip = tooltipInfo.Description;
            }
        }
    }
}
