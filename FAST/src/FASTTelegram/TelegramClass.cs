using System;
using System.Configuration;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using Telegram.Bot;
using Telegram.Bot.Types;

namespace FAST.FASTTelegram
{
    public class TelegramClass
    {
        #region "Public Variables"

        /// <summary>
        /// Holds the status text from the most recent Connect or Disconnect; the send methods write
        /// to the trace file instead.
        /// </summary>
        public string OutputMessage;

        #endregion

        #region "Private Variables"
        readonly string _apiKEY = "YOUR_TELEGRAM_BOT_TOKEN";
        #endregion

        #region "Public Methods"

        /// <summary>
        /// Class Constructor
        /// </summary>
        public TelegramClass()
        {

        }

        /// <summary>
        /// Connect the client to the Telegram Server
        /// </summary>
        /// <returns>True if connect successfully, False if not</returns>
        public bool Connect()
        {
            try
            {
                ServicePointManager.Expect100Continue = true;
                // This setting applies to every ServicePointManager connection in the process, not
                // just the bot client.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                // An existing client is reused, and the call still reports success and marks the
                // bot connected. The appSettings entries TelegramToken and TelegramBaseUrl (e.g.
                // http://127.0.0.1:8081) override the token and Telegram's server; Telegram.Bot
                // rejects the placeholder token, so Connect fails without a real one.
                if (FASTGlobals.FASTTelegram.FASTBot == null)
                    FASTGlobals.FASTTelegram.FASTBot = new TelegramBotClient(new TelegramBotClientOptions(ConfigurationManager.AppSettings["TelegramToken"] ?? _apiKEY, ConfigurationManager.AppSettings["TelegramBaseUrl"]));
                else
                    OutputMessage = "Bot is already running";

                FASTGlobals.FASTTelegram.TelegramConnected = true;
                return true;
            }
            catch (Exception ex)
            {
                FASTGlobals.FASTTelegram.TelegramConnected = false;
                OutputMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Disconnect the client from the Telegram Server
        /// </summary>
        /// <returns>True is disconnect successfully, False if not</returns>
        public bool Disconnect()
        {
            try
            {
                if (FASTGlobals.FASTTelegram.FASTBot == null)
                {
                    OutputMessage = "Bot is not connected";
                }
                else
                {
                    OutputMessage = "Bot disconnected";
                    // Dropping the reference makes the next Connect build a fresh client.
                    FASTGlobals.FASTTelegram.FASTBot = null;
                }
                FASTGlobals.FASTTelegram.TelegramConnected = false;
                return true;
            }
            catch (Exception ex)
            {
                FASTGlobals.FASTTelegram.TelegramConnected = false;
                OutputMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Send a message to Telegram using the chat_ID provided in Configuration Settings
        /// </summary>
        /// <param name="Message"> the message to send</param>
        public async void SendMessage(string Message, FASTGlobals.TelegramMessagePriority Priority)
        {
            //select what kind of message can be sent to Telegram
            if (Priority != FASTGlobals.TelegramMessagePriority.WEATHER && FASTGlobals.FASTTelegram.MessagePriority != FASTGlobals.TelegramMessagePriority.ALLOTHERMESSAGES)
            {
                // WEATHER messages, or a priority setting of ALLOTHERMESSAGES, skip this filter
                // entirely. With the GUIDERMESSAGES setting only guider messages pass, and with
                // CRITICAL only critical ones; any other setting lets everything through.
                if (Priority != FASTGlobals.TelegramMessagePriority.GUIDERMESSAGES && FASTGlobals.FASTTelegram.MessagePriority == FASTGlobals.TelegramMessagePriority.GUIDERMESSAGES)
                    return;
                if (Priority != FASTGlobals.TelegramMessagePriority.CRITICAL && FASTGlobals.FASTTelegram.MessagePriority == FASTGlobals.TelegramMessagePriority.CRITICAL)
                    return;
            }
            if (!FASTGlobals.FASTTelegram.CanSendMessages) //Send messages is ON
                return;
            if (!FASTGlobals.FASTTelegram.TelegramConnected) //Telegram is connected
                return;
            if (FASTGlobals.FASTTelegram.TelegramChatID == "") //Chat ID exists
                return;
            // This method is async void, so callers cannot await it or catch its errors; any
            // exception not caught here would escape to the synchronization context.
            try
            {
                await FASTGlobals.FASTTelegram.FASTBot.SendMessage(FASTGlobals.FASTTelegram.TelegramChatID, Message);
            }
            catch (Exception ex)
            {
                FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// Send the Last session preview image to Telegram 
        /// </summary>
        public async void SendLastSessionImage()
        {
            if (!FASTGlobals.FASTTelegram.CanSendMessages) //Send messages is ON
                return;
            if (!FASTGlobals.FASTTelegram.TelegramConnected) //Telegram is connected
                return;
            if (FASTGlobals.FASTTelegram.TelegramChatID == "") //Chat ID exists
                return;
            try
            {
                // The stream is disposed only after the awaited upload has finished reading it.
                using (MemoryStream ms = new MemoryStream())
                {
                    FASTGlobals.FASTSession.ImagePreview.Save(ms, ImageFormat.Png);
                    // Save leaves the stream positioned at its end, so it must be rewound or the
                    // upload would read no bytes.
                    ms.Position = 0;
                    await FASTGlobals.FASTTelegram.FASTBot.SendPhoto(FASTGlobals.FASTTelegram.TelegramChatID, InputFile.FromStream(ms));
                }
            }
            catch (Exception ex)
            {
                FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// Capture the FAST app and send it to Telegram
        /// </summary>
        public async void SendAppScreenshot()
        {
            if (!FASTGlobals.FASTTelegram.CanSendMessages) //Send messages is ON
                return;
            if (!FASTGlobals.FASTTelegram.TelegramConnected) //Telegram is connected
                return;
            if (FASTGlobals.FASTTelegram.TelegramChatID == "") //Chat ID exists
                return;
            try
            {
                //Takes the screenshot
                FASTGlobals.FASTSession.Screenshot = FASTTools.Tools.Screenshot.CaptureApplication();
                // A null capture is turned into an exception so it ends up in the trace file like
                // other send failures.
                if (FASTGlobals.FASTSession.Screenshot == null)
                    throw new Exception("Error in taking the app screenshot");
                using (MemoryStream ms = new MemoryStream())
                {
                    FASTGlobals.FASTSession.Screenshot.Save(ms, ImageFormat.Png);
                    ms.Position = 0;
                    await FASTGlobals.FASTTelegram.FASTBot.SendPhoto(FASTGlobals.FASTTelegram.TelegramChatID, InputFile.FromStream(ms));
                }
            }
            catch (Exception ex)
            {
                FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }

        }

        #endregion
    }
}
