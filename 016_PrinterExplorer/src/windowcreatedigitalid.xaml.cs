namespace PrinterExplorer
{
  using System.Windows;
  using System.Windows.Controls;

  /// <summary>
  /// Interaction logic for WindowCreateDigitalID.xaml
  /// </summary>
  public partial class WindowCreateDigitalID : Window
  {
    /// <summary>
    /// Whether the window really closes instead of hiding.
    /// </summary>
    private bool quitting;

    /// <summary>
    /// Initializes a new instance of the <see cref="WindowCreateDigitalID"/> class.
    /// </summary>
    public WindowCreateDigitalID()
    {
      this.InitializeComponent();
      // The fields start empty, so this leaves OK disabled until a file name and matching
      // passwords are entered.
      this.UpdateControls();
      // This selects "2048 bits" by its position in the XAML list. KeyLengthIndex returns the same
      // position, so reordering the items changes what callers receive.
      this.comboBoxKeyLength.SelectedIndex = 1;

      // We must store a reference.
      ((MainWindow)Application.Current.MainWindow).windowCreateDigitalID = this;
    }

    /// <summary>
    /// Gets or sets the filename.
    /// </summary>
    /// <value>
    /// The filename.
    /// </value>
    public string Filename
    {
      get
      {
        return this.textBoxFilename.Text;
      }

      set
      {
        this.textBoxFilename.Text = value;
      }
    }

    /// <summary>
    /// Gets the password.
    /// </summary>
    /// <value>
    /// The password.
    /// </value>
    public string Password
    {
      get
      {
        return this.textBoxPassword.Password;
      }
    }

    /// <summary>
    /// Gets the your name.
    /// </summary>
    /// <value>
    /// My name.
    /// </value>
    public string YourName
    {
      get
      {
        return this.textBoxName.Text;
      }
    }

    /// <summary>
    /// Gets the country.
    /// </summary>
    /// <value>
    /// The country.
    /// </value>
    public string Country
    {
      get
      {
        // The box is editable, so this can be typed text that is not in the list.
        return this.comboBoxCountry.Text;
      }
    }

    /// <summary>
    /// Gets the name of the organization.
    /// </summary>
    /// <value>
    /// The name of the organization.
    /// </value>
    public string OrganizationName
    {
      get
      {
        return this.textBoxON.Text;
      }
    }

    /// <summary>
    /// Gets the organizational unit.
    /// </summary>
    /// <value>
    /// The organizational unit.
    /// </value>
    public string OrganizationalUnit
    {
      get
      {
        return this.textBoxOU.Text;
      }
    }

    /// <summary>
    /// Gets the email.
    /// </summary>
    /// <value>
    /// The email.
    /// </value>
    public string Email
    {
      get
      {
        return this.textBoxEmail.Text;
      }
    }

    /// <summary>
    /// Gets the index of the key length.
    /// </summary>
    /// <value>
    /// The index of the key length.
    /// </value>
    public int KeyLengthIndex
    {
      // This is -1 when nothing is selected.
      get { return this.comboBoxKeyLength.SelectedIndex; }
    }

    /// <summary>
    /// Updates the controls.
    /// </summary>
    private void UpdateControls()
    {
      // Both password boxes share one handler, so editing either box rechecks the match. A file
      // name of only spaces still counts as present.
      bool disable =
        this.textBoxFilename.Text.Length == 0 ||
        this.textBoxPassword.Password.Length == 0 ||
        this.textBoxPassword.Password != this.textBoxPassword2.Password;

      this.buttonOK.IsEnabled = !disable;
    }

    /// <summary>
    /// Handles the TextChanged event of the textBoxFilename control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="TextChangedEventArgs"/> instance containing the event data.</param>
    private void textBoxFilename_TextChanged(object sender, TextChangedEventArgs e)
    {
      this.UpdateControls();
    }

    /// <summary>
    /// Handles the PasswordChanged event of the textBoxPassword control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
    private void textBoxPassword_PasswordChanged(object sender, RoutedEventArgs e)
    {
      this.UpdateControls();
    }

    /// <summary>
    /// Handles the Click event of the buttonFilename control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
    private void buttonFilename_Click(object sender, RoutedEventArgs e)
    {
      Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
      dlg.DefaultExt = "pfx";
      dlg.Filter = "PKCS#12 Files|*.pfx";
      // Cancelling the save dialog leaves the current file name unchanged.
      dlg.FileName = this.textBoxFilename.Text;

      bool? result = dlg.ShowDialog();
      if (result == true)
      {
        this.textBoxFilename.Text = dlg.FileName;
      }
    }

    /// <summary>
    /// Quits this instance.
    /// </summary>
    public void Quit()
    {
      // The flag must be set before Close, because Window_Closing checks it to decide whether to
      // cancel.
      this.quitting = true;
      this.Close();
    }

    /// <summary>
    /// Handles the Closing event of the Window control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      if (!this.quitting && this.DialogResult != true)
      {
        this.Hide();
        // Cancelling the close keeps this instance alive and hidden, so its field values remain
        // for the next showing. A cancelled close also clears DialogResult, so after OK, and on
        // Quit, the window really closes.
        e.Cancel = true;
      }
    }

    /// <summary>
    /// Handles the Click event of the buttonOK control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
    private void buttonOK_Click(object sender, RoutedEventArgs e)
    {
      // Setting DialogResult ends ShowDialog and closes the window, which passes through
      // Window_Closing. It is valid only when the window was opened with ShowDialog.
      this.DialogResult = true;
    }
  }
}
