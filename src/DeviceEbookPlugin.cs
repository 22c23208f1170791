namespace Kies.Plugin.DeviceEbook
{
    using System;
    using System.Windows;
    using Kies.Interface.Device;
    using Kies.Interface.Framework;
    using Kies.Plugin.DeviceCommonLib;

    /// <summary>
    /// The e-book plug-in that the host creates: it makes the main view and its view model.
    /// </summary>
    public class DeviceEbookPlugin : DevicePluginBase, IDisposable
    {
        public DeviceEbookPlugin(PluginHost pluginHost, IDeviceHelper deviceHelper)
            : base(pluginHost, deviceHelper)
        {
            // The view model reads MainView while it initializes, so the view is made first.
            this.MainView = new DeviceEbookView();
            this.DeviceEbookVM = new DeviceEbookVM(this, false);
            this.MainView.DataContext = this.DeviceEbookVM;
            this.MainView.Loaded += this.MainView_Loaded;
        }

        public DeviceEbookVM DeviceEbookVM { get; private set; }

        private void MainView_Loaded(object sender, RoutedEventArgs e)
        {
            this.MainView.Loaded -= this.MainView_Loaded;
            this.DeviceEbookVM.OnPluginLoaded();
        }

        public void Dispose()
        {
            this.DeviceEbookVM.Dispose();
        }
    }
}
