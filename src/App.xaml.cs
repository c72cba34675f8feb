using System.Windows;

namespace numberblock
{
    public partial class App : Application
    {
        void Application_Startup(object sender, StartupEventArgs e)
        {
            MainPage page = new MainPage();
            new Window { Title = "numberblock", Content = page, SizeToContent = SizeToContent.WidthAndHeight }.Show();
            // The page listens for Ctrl shortcuts on itself, so it takes keyboard focus from the start.
            page.Focus();
        }
    }
}
