// Stand-in for the Lync / Skype for Business client SDK (Microsoft.Lync.Model.Conversation.AudioVideo).
namespace Microsoft.Lync.Model.Conversation.AudioVideo
{
    public enum TransferOptions
    {
        None
    }

    public class AVModality : Modality
    {
    }
}
