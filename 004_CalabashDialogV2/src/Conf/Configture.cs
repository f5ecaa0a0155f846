/*
 * Holds configuration constants grouped in nested classes; the only value set is a feedback
 * endpoint.
 */
namespace CalabashDialogV2.Conf
{
    class Configture
    {
        public Configture()
        {

        }


        internal class Feedback
        {
            /// <summary>
            /// Being const, callers compile this value in, so changing it means rebuilding them.
            /// </summary>
            internal const string FEEDBACK_URL = "http://service.feedback.example:7001/recv_tip.php";

            public Feedback()
            {

            }
        }
    }
}
