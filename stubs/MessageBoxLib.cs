/*
 * Stand-in for MessageBoxLib, the small library that queued messages for the Guide's message box
 * so that the game could add one at any time and have them shown one after another.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;

namespace MessageBoxLib
{
    public static class MessageBox
    {
        static readonly Queue<(string Title, string Text, MessageBoxIcon Icon)> messages = new Queue<(string, string, MessageBoxIcon)>();

        public static void AddMessage(string title, string text, MessageBoxIcon icon)
        {
            messages.Enqueue((title, text, icon));
        }

        /// <summary>
        /// Called every frame: shows the next queued message once the Guide is free.
        /// </summary>
        public static void ShowNextMessage()
        {
            if (messages.Count > 0 && !Guide.IsVisible)
            {
                var message = messages.Dequeue();
                Guide.BeginShowMessageBox(message.Title, message.Text, new[] { "OK" }, 0, message.Icon, null, null);
            }
        }
    }
}
