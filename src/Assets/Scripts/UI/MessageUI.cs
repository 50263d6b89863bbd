/*
 * Queues messages for two speaker popups and shows them one at a time. The head of the queue stays
 * in the queue while it is on screen. It is removed only in the popup's hide callback, which then
 * shows the next message.
 */
using UnityEngine;
using System.Collections;

public class MessageUI : baseUI {

    public struct MessageInfo
    {
        public MessageType messageType;
        public string message;

        public MessageInfo(MessageType messageType = MessageType.Hunter, string message = "")
        {
            this.messageType = messageType;
            this.message = message;
        }
    }

    public enum MessageType
    {
        Hunter = 0,
        Jeff,
    }

    // Inspector variables
    public MessagePopup hunterPopup;
    public MessagePopup jeffPopup;

    private System.Collections.Generic.Queue<MessageInfo> mMessageQueue = new System.Collections.Generic.Queue<MessageInfo> ();

    public void AddMessage(MessageType messageType, string message)
    {
        mMessageQueue.Enqueue(new MessageInfo(messageType, message));
        // A count below 2 means the queue was empty before this call, so nothing is on screen and
        // display starts now. Otherwise the running chain of callbacks will reach this message.
        if (mMessageQueue.Count < 2)
        {
            CheckMessageQueue();
        }
    }

    // MessageQueue에 있는 처리부분
    public void CheckMessageQueue()
    {
        if (mMessageQueue.Count > 0)
        {
            MessageInfo info = mMessageQueue.Peek();
            // Every type other than Hunter goes to jeffPopup.
            if (info.messageType == MessageType.Hunter)
            {
                hunterPopup.ShowMessagePopup(info.message, () =>
                {
                    mMessageQueue.Dequeue();
                    CheckMessageQueue();
                });
            }
            else
            {
                jeffPopup.ShowMessagePopup(info.message, () =>
                {
                    mMessageQueue.Dequeue();
                    CheckMessageQueue();
                });
            }
        }
    }
    
}
