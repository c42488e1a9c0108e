/*
 * A plain holder for one button of a custom message box: its caption, the value it stands for,
 * help text, and whether it acts as cancel. Text fields start as null and the cancel flag starts
 * as false.
 */
using System;

namespace com.precise.shared.message
{
    public class MessageBoxExButton
    {
        public MessageBoxExButton()
        { }

        private String _text = null;
        public String Text
        {
            get { return _text; }
            set { _text = value; }
        }

        private String _value = null;
        public String Value
        {
            get { return _value; }
            set { _value = value; }
        }
        
        private String _helpText = null;
        public String HelpText
        {
            get
            {
                return _helpText;
            }
            set
            {
                _helpText = value;
            }
        }

        private Boolean _isCancelButton = false;
        public Boolean IsCancelButton
        {
            get
            {
                return _isCancelButton;
            }
            set
            {
                _isCancelButton = value;
            }
        }
    }
}
