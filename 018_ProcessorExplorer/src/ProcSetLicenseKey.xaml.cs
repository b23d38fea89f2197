/*
 * Provides the form for the license-key function: the text box is its only setting, and the stream
 * methods save and restore it as a single string in that order. Validation always succeeds, and
 * running the function is delegated to a new SetLicenseKeyInterpreter.
 */
using System;
using System.Windows.Controls;

namespace ProcessorExplorer
{
    public partial class ProcSetLicenseKey : FunctionForm
    {
        public const string FunctionName = "Set License Key";

        public ProcSetLicenseKey()
        {
            InitializeComponent();
        }

        public override bool ValidateControls(ValidationMode validationMode)
        {
            return true;
        }

        public override void ResetControls()
        {
            textBoxLicenseKey.Text = String.Empty;
        }

        public override void ReadFromStream(FuncReadStream stream)
        {
            // Reads back the one string that WriteToStream stores, so the stored layout stays a
            // single string.
            textBoxLicenseKey.Text = stream.ReadString();
        }

        public override void WriteToStream(FuncWriteStream stream)
        {
            stream.WriteString(textBoxLicenseKey.Text);
        }

        public override string GetFunctionName()
        {
            return FunctionName;
        }

        public override IProgramInterpreter NewInterpreter()
        {
            return new SetLicenseKeyInterpreter();
        }
    }
}
