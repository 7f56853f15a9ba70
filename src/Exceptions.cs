/*
 * CloseException always carries one fixed message; MyException carries a given message or none.
 */
using System;

namespace WOL
{
    public class CloseException : Exception
    {
        public CloseException() : base("please close my app :P") { }
    }
    public class MyException : Exception
    {
        public MyException() { }
        public MyException(String Message) : base(Message) { }
    }
}
