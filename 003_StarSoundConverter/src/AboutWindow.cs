using System;
using System.Windows;
using System.Windows.Controls;

namespace StarSoundConverter
{
    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow
    {
        /// <summary>
        /// Joins the app name and the three-part file version with a space, so file version 1.2.3
        /// shows as the app name followed by 1.2.3.
        /// </summary>
        public string AppTitleText { get { return Properties.Resources.AppName + " " + Util.VersionString; } }

        public string CopyrightText { get { return Util.CopyrightString; } }

        /// <summary>
        /// Builds a new one-element array on every read, so no two reads share an instance.
        /// </summary>
        public LicenseInfo[] Licenses { get { return new LicenseInfo[] { new LicenseInfo() { Title = "NAudio — Copyright (c) 2001-2019, Mark Heath and Contributors", URL = "https://opensource.org/licenses/MIT" } }; } }

        public AboutWindow()
        {
            this.InitializeComponent();

            // CenterOwner only centers the window if the caller sets Owner before showing it.
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.Title = String.Format("About {0}", Properties.Resources.AppName);
            
            this.appTitleTextBlock.Text = this.AppTitleText;
            this.copyrightTextBlock.Text = this.CopyrightText;

            // The ListBox is filled once here; later edits to Licenses are
            // not seen.
            this.licenseListBox.ItemsSource = this.Licenses;
        }
    }

    /// <summary>
    /// Holds the title and URL for one license row; as a struct, each copy is independent.
    /// </summary>
    public struct LicenseInfo
    {
        private string _title;
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        private string _url;
        public string URL
        {
            get { return _url; }
            set { _url = value; }
        }
    }
}
