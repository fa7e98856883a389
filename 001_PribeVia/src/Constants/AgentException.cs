/*
 * Holds agent error codes as an enum nested in an internal class, with values 1001 through 1004.
 */
namespace HeadSetupProUI.Constants
{
    internal class AgentException
    {
        /// <summary>
        /// Agent error codes
        /// </summary>
        public enum EventMap
        {
            ExceptionOne = 1001,
            ExceptionTwo = 1002,
            ExceptionThree = 1003,
            ExceptionFour = 1004,
        }
    }
}
