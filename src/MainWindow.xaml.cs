using System;
using System.IO.Compression;
using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.IO;
using System.Threading.Tasks;

namespace Updater
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    [SupportedOSPlatform("windows")]
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }


        [SupportedOSPlatform("windows")]
        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Both paths follow the working directory, not the executable's folder.
            string sourceDir = Environment.CurrentDirectory + @"\Update";
            string targetDir = Environment.CurrentDirectory;

            if (!Directory.Exists(sourceDir))
            {
                this.Close();
                return;
            }

            // Only top-level files are taken; subfolders of Update are neither copied nor removed.
            string[] files = Directory.GetFiles(sourceDir);
            int totalFiles = files.Length;
            int filesCopied = 0;

            StatusText.Text = "Installing Updates...";

            foreach (string filePath in files)
            {
                string fileName = System.IO.Path.GetFileName(filePath);
                string destFile = System.IO.Path.Combine(targetDir, fileName);

                // Overwrite is on so existing application files get replaced. Each file is deleted
                // only after its copy succeeds, so a rerun picks up just the files not yet
                // installed. The copy runs off the UI thread so the window keeps repainting.
                try
                {
                    await Task.Run(() =>
                    {
                        File.Copy(filePath, destFile, true);
                        File.Delete(filePath);
                    });
                }
                catch (Exception ex)
                {
                    // A locked or read-only target (e.g. the application is still running) stops the install.
                    MessageBox.Show("Update failed: " + ex.Message + "\nClose the application and run the updater again.", "Peldavan Updater", MessageBoxButton.OK, MessageBoxImage.Error);
                    Environment.Exit(1);
                }
                filesCopied++;

                // Update progress bar
                int percent = (int)((double)filesCopied / totalFiles * 100);
                InstallProgress.Value = percent;
            }

            // --- Installation Complete ---
            MessageBox.Show("Update Installed Successfully! you can now launch application.", "Peldavan Updater", MessageBoxButton.OK, MessageBoxImage.Information);
            // Ends the process right away instead of closing the window.
            Environment.Exit(0);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // DragMove needs the left button held, which this handler guarantees.
            this.DragMove();
        }
    }
}
