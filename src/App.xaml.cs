/*
 * Starts the program: the Application whose StartupUri, set in App.xaml, opens Window1.
 */
using System.Windows;

namespace SyvoTor
{
    public partial class App : Application
    {
    }
}
