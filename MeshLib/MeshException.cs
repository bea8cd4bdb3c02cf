/*
 * Defines an exception carrying a separate ErrorMessage, which ToString places on its own line
 * before the standard exception text.
 */
using System;

namespace MeshLib
{
    public class MeshException : System.Exception
    {
        /// <summary>
        /// エラーメッセージ
        /// </summary>
        public string ErrorMessage { get; set; }

        override public string ToString()
        {
            var baseString = base.ToString();

            string strMsg = string.Format("{0}\r\n{1}", this.ErrorMessage, baseString);

            return strMsg;
        }//ToString

    }//MeshException
}//MeshLib
