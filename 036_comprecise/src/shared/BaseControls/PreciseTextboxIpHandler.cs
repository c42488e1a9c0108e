namespace com.precise.shared.BaseControls
{
    /// <summary>
    /// Typing help for a PreciseTextBox in IP mode: when a digit typed at the end completes a
    /// three-digit part of the first three, the dot that must follow is added.
    /// </summary>
    public class PreciseTextboxIpHandler
    {
        private const int PARTS = 4;
        private const int PART_LENGTH = 3;

        public static void HandleTextChange(PreciseTextBox textBox)
        {
            string text = textBox.Text;
            if (!char.IsDigit(textBox.LastChar) || textBox.SelectionStart != text.Length)
            {
                return;
            }

            string[] parts = text.Split('.');
            if (parts.Length < PARTS && parts[parts.Length - 1].Length == PART_LENGTH)
            {
                textBox.Text = text + ".";
                textBox.SelectionStart = textBox.Text.Length;
            }
        }
    }
}
