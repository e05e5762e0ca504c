/*
 * Declares a templated control that points its default style key at its own type, so WPF looks up
 * its theme style by that type.
 */
using System.Windows;
using System.Windows.Controls;

namespace SyvoTor
    {
    public class CustomControl1 : Control
        {
        static CustomControl1()
            {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomControl1),
                    new FrameworkPropertyMetadata(typeof(CustomControl1)));
            }
        }
    }
