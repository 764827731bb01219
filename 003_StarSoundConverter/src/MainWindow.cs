/*
 * Lets the user list sound files and convert them one at a time to WAV in the format picked in
 * three combo boxes, optionally trimmed and with the slider's volume. The window is its own
 * DataContext, so bindings reach Files and the four commands. Add, Clear and Convert are enabled
 * only while isConverting is false, and each also tests Files.Count. Convert checks the trim
 * range, builds the WaveFormat and starts ConvertNext at index 0. ConvertNext then advances
 * through the list via Dispatcher callbacks, records failures through Report, and ends the run by
 * clearing isConverting and showing a summary.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using NAudio.Wave;

namespace StarSoundConverter
{
    /// <summary>
    /// Converts the chosen sound files, one after another, to the chosen WAV format (trimmed when a
    /// start and end are given) into the output folder beside each file.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// One line per failed file. It is cleared when a run starts and shown after the last file.
        /// </summary>
        private readonly List<string> failures = new List<string>();
        /// <summary>
        /// True from the start of Convert until ConvertNext runs past the last file.
        /// </summary>
        private bool isConverting;

        public ObservableCollection<string> Files { get; } = new ObservableCollection<string>();
        public DelegateCommand AddFilesCommand { get; }
        public DelegateCommand ClearCommand { get; }
        public DelegateCommand ConvertCommand { get; }
        public DelegateCommand AboutCommand { get; }

        public MainWindow()
        {
            AddFilesCommand = new DelegateCommand(AddFiles, () => !isConverting && Files.Count < Constants.MaxFileCount);
            ClearCommand = new DelegateCommand(Files.Clear, () => !isConverting && Files.Count > 0);
            ConvertCommand = new DelegateCommand(Convert, () => !isConverting && Files.Count > 0);
            AboutCommand = new DelegateCommand(() => new AboutWindow { Owner = this }.ShowDialog());
            // The enabling conditions above depend on Files.Count, so the commands are notified
            // whenever the list changes.
            Files.CollectionChanged += (sender, e) => CommandExtensions.NotifyCanExecuteChangedMany(AddFilesCommand, ClearCommand, ConvertCommand);
            InitializeComponent();
            DataContext = this;
        }

        private void AddFiles()
        {
            var dialog = new OpenFileDialog { Multiselect = true, Filter = "Sound files (*.wav;*.aif;*.aiff)|*.wav;*.aif;*.aiff" };
            if (dialog.ShowDialog(this) != true)
            {
                return;
            }
            foreach (var file in dialog.FileNames)
            {
                // The limit is checked per file, so picking more than fit keeps the first ones in
                // dialog order. Contains compares paths with case-sensitive string equality, so
                // the same path in another letter case is added again.
                if (Files.Count < Constants.MaxFileCount && !Files.Contains(file))
                {
                    Files.Add(file);
                }
            }
        }

        private void Convert()
        {
            double start, end;
            // Using & rather than && runs both TryParse calls, so start and end are always
            // assigned. Trimming happens only when both boxes parse in the current culture. For
            // example, start "1.5" with an empty end converts the whole file.
            bool trim = double.TryParse(trimStartTextBox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out start)
                & double.TryParse(trimEndTextBox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out end);
            // Start 2 with end 2, or start -1, is rejected. When trimming is off, the values are
            // not checked at all.
            if (trim && (start < 0 || end <= start))
            {
                ShowMessage("The trim end must come after its start.");
                return;
            }
            var format = new WaveFormat(Selected(rateComboBox), Selected(bitsComboBox), Selected(channelsComboBox));
            failures.Clear();
            // Disables Add, Clear and Convert for the whole chain. Only the final step of
            // ConvertNext turns them back on.
            SetConverting(true);
            ConvertNext(0, format, trim, start, end, (float)volumeSlider.Value);
        }

        private static int Selected(ComboBox comboBox)
        {
            // Each combo box item's Content must be a string of digits. Anything else throws here
            // before the run starts.
            return int.Parse((string)((ComboBoxItem)comboBox.SelectedItem).Content);
        }

        /// <summary>Load, convert or trim, unload: each step's callback starts the next, on the window's thread.</summary>
        private void ConvertNext(int index, WaveFormat format, bool trim, double start, double end, float volume)
        {
            // Add and Clear stay disabled during a run, so the count is fixed. For example, 3
            // files with 1 failure show "2 of 3 files converted."
            if (index == Files.Count)
            {
                SetConverting(false);
                statusTextBlock.Text = string.Format("{0} of {1} files converted.", Files.Count - failures.Count, Files.Count);
                if (failures.Count > 0)
                {
                    ShowMessage(string.Join(Environment.NewLine, failures));
                }
                return;
            }
            string source = Files[index];
            // C:\s\a.aif becomes C:\s\<OutputDirectryName>\a.wav. As a result, a.wav and a.aif in
            // one folder map to the same output path.
            string folder = Path.Combine(Path.GetDirectoryName(source), Constants.OutputDirectryName);
            string output = Path.Combine(folder, Path.GetFileNameWithoutExtension(source) + ".wav");
            statusTextBlock.Text = "Converting " + Path.GetFileName(source);
            // A fresh converter is used per file, and it is unloaded once its conversion result is
            // reported.
            var converter = new SoundConverter { Volume = volume };
            // Runs after a conversion whether or not it succeeded: it reports the result, unloads
            // the sound, then starts the following file.
            Action<SoundConverterResult> next = converted => Dispatcher.BeginInvoke(new Action(() =>
            {
                Report(source, converted);
                converter.UnloadSoundAsync(unloaded => Dispatcher.BeginInvoke(new Action(() => ConvertNext(index + 1, format, trim, start, end, volume))));
            }));
            converter.LoadSoundAsync(source, loaded => Dispatcher.BeginInvoke(new Action(() =>
            {
                // After a failed load, the converter is not unloaded and no folder is created; the
                // chain moves straight to the next file.
                if (!Report(source, loaded))
                {
                    ConvertNext(index + 1, format, trim, start, end, volume);
                    return;
                }
                Util.CreateDirectoryIfNotExists(folder);
                if (trim)
                {
                    converter.CreateTrimedWaveFileAsync(format, start, end, output, next);
                }
                else
                {
                    converter.CreateWaveFileAsync(format, output, next);
                }
            })));
        }

        /// <summary>
        /// Returns the step's success flag. A failure is recorded with the error's message, or
        /// "failed" when there is no error.
        /// </summary>
        private bool Report(string source, SoundConverterResult result)
        {
            if (!result.Result)
            {
                failures.Add(Path.GetFileName(source) + ": " + (result.Error != null ? result.Error.Message : "failed"));
            }
            return result.Result;
        }

        private void SetConverting(bool converting)
        {
            isConverting = converting;
            CommandExtensions.NotifyCanExecuteChangedMany(AddFilesCommand, ClearCommand, ConvertCommand);
        }

        private void ShowMessage(string message)
        {
            new ScrollableMessageBox { Owner = this, Message = message, CancelButtonVisibility = Visibility.Collapsed }.ShowDialog();
        }
    }
}
