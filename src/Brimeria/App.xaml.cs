/*
 * The application class; App.xaml opens MainWindow at start and holds the button styles that
 * MainWindow looks up with FindResource.
 */
using System.Windows;

namespace Brimeria
{
    public partial class App : Application
    {
    }
}
