/*
 * One dialog that shows either a plain message with an OK button or a yes/no question. A request
 * made while the dialog is open is queued as a MessageStruct. When the window closes, the
 * Deactivated override shows the oldest queued entry, so dialogs appear one at a time in request
 * order. Button handlers run their stored callback before closing, and that close is what brings
 * up the next queued dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace VelmeRel
{
    public class MessageBox : WindowBase
    {
        private static MessageBox _instance;

        public Text messageText;

        public GameObject questionLayout;

        public GameObject messageLayout;

        private Action yesMethod;

        private Action noMethod;

        /// <summary>
        /// Pending dialogs in request order; index 0 is shown next.
        /// </summary>
        private List<MessageStruct> queue = new List<MessageStruct>();

        public static MessageBox Instance
        {
            get
            {
                return _instance;
            }
        }

        void OnDestroy()
        {
            _instance = null;
        }

        /// <summary>
        /// For a plain message, yesMethod and noMethod both get done, so OK, Yes, No or Close all
        /// run it.
        /// </summary>
        public void Show(string message, Action done = null)
        {
            if (myGameObject.activeSelf)
            {
                MessageStruct str = new MessageStruct();
                str.messageText = message;
                str.method1 = done;
                // Type 2 marks Show entries; Ask uses type 1.
                str.type = 2;
                queue.Add(str);
            }
            else
            {
                messageText.text = message;

                yesMethod = noMethod = done;

                questionLayout.SetActive(false);
                messageLayout.SetActive(true);

                Activate();
            }
        }

        public void Ask(string message, Action yes = null, Action no = null)
        {
            if (myGameObject.activeSelf)
            {
                MessageStruct str = new MessageStruct();
                str.messageText = message;
                str.method1 = yes;
                str.method2 = no;
                str.type = 1;
                queue.Add(str);
            }
            else
            {
                messageText.text = message;
                yesMethod = yes;
                noMethod = no;

                questionLayout.SetActive(true);
                messageLayout.SetActive(false);

                Activate();
            }
        }

        /// <summary>
        /// The callback runs before Deactivate, so a callback that calls Show or Ask while the box
        /// is still open gets queued instead of shown right away.
        /// </summary>
        public void YesButton_Click()
        {
            if (yesMethod != null)
                yesMethod();
            Deactivate();
        }

        public void NoButton_Click()
        {
            if (noMethod != null)
                noMethod();
            Deactivate();
        }

        public void OKButton_Click()
        {
            if (yesMethod != null)
                yesMethod();
            Deactivate();
        }

        /// <summary>
        /// Runs noMethod, then the base close calls Deactivate, so queued dialogs still follow.
        /// </summary>
        public override void CloseButton_Click()
        {
            if (noMethod != null)
                noMethod();
            base.CloseButton_Click();
        }

        /// <summary>
        /// The base call raises OnClose first; then the oldest entry is shown again through Ask or
        /// Show. The window is inactive by now, so those calls display it instead of queueing it
        /// again.
        /// </summary>
        protected override void Deactivated()
        {
            base.Deactivated();

            if (queue.Count > 0)
            {
                string message = queue[0].messageText;
                Action method1 = queue[0].method1;
                Action method2 = queue[0].method2;
                int type = queue[0].type;

                if (type == 1)
                {
                    Ask(message, method1, method2);
                }
                else if (type == 2)
                {
                    Show(message, method1);
                }

                // Removed only after it has been shown; an entry whose type is neither 1 nor 2 is
                // dropped without being shown.
                queue.RemoveAt(0);
            }
        }

    }

    /// <summary>
    /// Type 1 is a question with method1 and method2 as yes and no; type 2 is a message with
    /// method1 as its done callback.
    /// </summary>
    public class MessageStruct
    {
        public string messageText;
        public int type;
        public Action method1;
        public Action method2;

    }
   

}
