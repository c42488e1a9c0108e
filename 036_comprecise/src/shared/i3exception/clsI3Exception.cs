using System;

namespace com.precise.shared.i3exception {
    /**Application exception class.*/
    public class clsI3Exception : System.Exception {
        /// <summary>
        /// Number is never set by any constructor, so it stays 0 until a caller assigns it after
        /// construction.
        /// </summary>
        private int iExceptionNumber;
        /**
         * @param strMessage the exception's message.
         */
        public clsI3Exception(string strMessage) : base(strMessage) {
        }

        /**Creates exception object.*/
        public clsI3Exception() {
        }

        /**
         * @param strMessage the exception's message.
         * @param ex the exception thrown.
         */
        public clsI3Exception(string strMessage, System.Exception ex) : base(strMessage, ex) {
        }

        /**Number property getter.
         * @return exception number.
         */
        public int Number {
            get {
                return this.iExceptionNumber;
            }

            set {
                this.iExceptionNumber = value;
            }
        }
    }
}
