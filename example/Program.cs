// Does the host program's part, and no more: it loads the e-book plug-in for a phone folder and
// shows its view with a search box, a box to add a folder's e-books and the status bar.
// Arguments: the phone folder, MSC or MTP, the PC e-book folder.
namespace DeviceEbookExample
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using Kies.Interface.Device;
    using Kies.Interface.Framework;
    using Kies.Plugin.DeviceEbook;

    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Application application = new Application();
            FolderDevice phone = new FolderDevice(args[0], (DeviceConnectMode)Enum.Parse(typeof(DeviceConnectMode), args[1], true));
            DeviceEbookPlugin plugin = new DeviceEbookPlugin(new PluginHost(args[2]), phone);
            DeviceEbookVM viewModel = plugin.DeviceEbookVM;
            viewModel.StatusMessageOwner = true;

            TextBox search = new TextBox { Width = 200 };
            search.TextChanged += (sender, e) => viewModel.SearchRealTime(search.Text);
            TextBox folder = new TextBox { Width = 300, Margin = new Thickness(16, 0, 0, 0) };
            Button add = new Button { Content = "Add e-books" };
            add.Click += (sender, e) => phone.AddEBooksFrom(folder.Text);
            TextBlock status = new TextBlock();
            status.SetBinding(TextBlock.TextProperty, new Binding("StatusBarMessage") { Source = viewModel });

            StackPanel tools = new StackPanel { Orientation = Orientation.Horizontal };
            tools.Children.Add(new Label { Content = "Search" });
            tools.Children.Add(search);
            tools.Children.Add(folder);
            tools.Children.Add(add);
            DockPanel.SetDock(tools, Dock.Top);
            DockPanel.SetDock(status, Dock.Bottom);
            DockPanel panel = new DockPanel();
            panel.Children.Add(tools);
            panel.Children.Add(status);
            panel.Children.Add(plugin.MainView);

            Window window = new Window { Title = "E-books", Content = panel, Width = 900, Height = 600 };
            window.Closed += (sender, e) => plugin.Dispose();
            application.Run(window);
        }
    }
}
