/*
 * Exception type that carries only a message; SelbeLiaSession and ProgramFeaturesEx throw it for
 * login and session failures.
 */
using System;

namespace BusinessLogic.Exceptions
{
    public class MessageForDisplayingOnLoginPageException : Exception
    {
        public MessageForDisplayingOnLoginPageException(string message)
            : base(message)
        {
        }
    }
}
