/*
 * Handles the configuration panel's clicks. Each orientation radio button moves the overlay label
 * to a fixed margin over the orientation picture and keeps it visible. The Help button opens the
 * online help page.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SoltaLio.Pia
    {
    /// <summary>
    /// Interaction logic for PIA4ConfigurationUC.xaml
    /// </summary>
    public partial class PIA4ConfigurationUC : UserControl
        {
        public PIA4ConfigurationUC()
            {
            InitializeComponent();
            // The label starts visible, at its centered XAML position, before any orientation is
            // clicked.
            label.Visibility = Visibility.Visible;
            }

        private void WindowTop_Click(object sender, RoutedEventArgs e)
            {
            // Negative top margins lift the label upward; Top uses -300, the highest offset of the
            // four.
            label.Margin = new Thickness(10, -300, 100, 80);
            label.Visibility = Visibility.Visible;
            }
        private void WindowLeft_Click(object sender, RoutedEventArgs e)
            {
            label.Margin = new Thickness(-160, -160, 100, 80);
            label.Visibility = Visibility.Visible;
            }
        private void WindowRight_Click(object sender, RoutedEventArgs e)
            {
            label.Margin = new Thickness(180, -160, 100, 80);
            label.Visibility = Visibility.Visible;
            }
        private void WindowBottom_Click(object sender, RoutedEventArgs e)
            {
            label.Margin = new Thickness(10, -75, 100, 80);
            label.Visibility = Visibility.Visible;
            }

        private void OnHelp_Click(Object sender, RoutedEventArgs e)
            {
            PIA4HelpUtility.showHelp();
            }
        }
    }
