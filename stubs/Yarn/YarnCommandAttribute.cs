// Stand-in for Yarn Spinner's command attribute (Yarn.Unity): it names the command a method answers.
using System;

namespace Yarn.Unity
{
    [AttributeUsage(AttributeTargets.Method)]
    public class YarnCommandAttribute : Attribute
    {
        public string commandString { get; }

        public YarnCommandAttribute(string commandString)
        {
            this.commandString = commandString;
        }
    }
}
