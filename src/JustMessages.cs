/*
 * Supplies a fixed set of four welcome messages through the IMessageUpdate interface, and defines
 * the feed description and message item types those messages are built from. JustMessages builds
 * its MessageItem list once, in the constructor. Each RequestUpdate call then hands that same list
 * to whatever delegate is stored in Updated, on the caller's thread, so a handler must be assigned
 * first or the call does nothing. MessageItem cleans its body text with a series of regex removals
 * as it is constructed. Every message here points to the single shared FeedDescription.NullFeed
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SillyText
{
    /// <summary>
    /// Messages reach callers only through the Updated delegate; there is no timer or thread here,
    /// so ShutDown has nothing to stop.
    /// </summary>
    public class JustMessages : IMessageUpdate
    {


        /// <summary>
        /// Public and mutable: the list object itself is passed to handlers, so items added or
        /// removed here, or by a handler, show up on the next RequestUpdate.
        /// </summary>
        public List<MessageItem> MessageLoadBuffer = new List<MessageItem>();

        public JustMessages()
        {
         
            // All four items get the current time as their publication string and the number 1, so
            // Number does not tell them apart; the pubDate is fixed when the constructor runs, not
            // when the messages are delivered.
            MessageLoadBuffer.Add(new MessageItem("Welcome", "<p>Welcome to the Student Developer Day</P>", DateTime.Now.ToLongTimeString(), FeedDescription.NullFeed, 1));
            MessageLoadBuffer.Add(new MessageItem("XNA", "<p>These messages are brought to you by the wonder of XNA</P>\r\n<p>You can download the program (which also reads RSS feeds) from www.textgames.example</P>", DateTime.Now.ToLongTimeString(), FeedDescription.NullFeed, 1));
            MessageLoadBuffer.Add(new MessageItem("Alex Turner", "<p>Your host for this session is Alex Turner</P>\r\n<p>Find out what Alex has been doing (if you really want to know) at www.alexturner.example</P>", DateTime.Now.ToLongTimeString(), FeedDescription.NullFeed, 1));
            MessageLoadBuffer.Add(new MessageItem("Buy My Book", "<p>Don't forget to buy my book</P>\r\n<p>Microsoft XNA Game Studio 2.0: Learn Programming Now!</P>\r\n<p>Buy it, and know that from now on a tiny bit of your money is now mine...</P>", DateTime.Now.ToLongTimeString(), FeedDescription.NullFeed, 1));


        }

        #region IMessageUpdate Members

        public void ShutDown()
        {

        }

        public void RequestUpdate()
        {
            // With no handler assigned, the request is silently dropped; otherwise the handler
            // runs to completion before RequestUpdate returns.
            if (Updated != null)
            {
                // fake the event
                Updated(this.MessageLoadBuffer);

            }

        }
        private RSSUpdated updateReceivedValue;
        public RSSUpdated Updated
        {
            get
            {
                return updateReceivedValue;
            }
            set
            {
                updateReceivedValue = value;
            }
        }

        #endregion
    }

    public class FeedDescription
    {
        /// <summary>
        /// Chains to the full constructor with empty strings for the three credential fields, so
        /// those fields are never null for feeds built this way.
        /// </summary>
        public FeedDescription(string inURL, string inName, TimeSpan inItemAge, int inMaxNoOfMessages)
            : this(inURL, inName, inItemAge, inMaxNoOfMessages, "", "", "")
        {
        }
        public FeedDescription(string inURL, string inName, TimeSpan inItemAge, int inMaxNoOfMessages,string inUsername, string inPassword, string inDomain)
        {
            URL = inURL;
            Name = inName;
            ItemAge = inItemAge;
            MaxNoOfMessages = inMaxNoOfMessages;
            Username = inUsername;
            Password = inPassword;
            Domain = inDomain;
        }

        public string URL;
        public string Name;
        public string Username;
        public string Password;
        public string Domain;
        public TimeSpan ItemAge;
        public int MaxNoOfMessages;
        /// <summary>
        /// Only URL and ItemAge appear in the text; the name and credential fields are left out.
        /// </summary>
        public override string ToString()
        {
            return "URL : " + URL + " TimeSpan " + ItemAge.ToString();
        }

        /// <summary>
        /// One shared instance for messages that come from no feed. It is a public, non-readonly
        /// static, so reassigning it or changing its fields affects every message holding it. The
        /// TimeSpan constructor normalises the oversized hour, minute and second counts rather than
        /// rejecting them.
        /// </summary>
        public static FeedDescription NullFeed = new FeedDescription("Null URK", "Null", new TimeSpan(99, 99, 99), 1);

    }

    /// <summary>
    /// Holds one message; only Tag can change after construction, and every other value is set once
    /// in the constructor.
    /// </summary>
    public class MessageItem
    {
        private int number;
        public int Number
        {
            get
            {
                return number;
            }
        }
        private string title;
        public string Title
        {
            get
            {
                return title;
            }
        }
        private string bodyString;
        public string BodyString
        {
            get
            {
                return bodyString;
            }
        }
        private FeedDescription feed;
        public FeedDescription Feed
        {
            get
            {
                return feed;
            }
        }
        private string pubDate;
        public string PubDate
        {
            get
            {
                return pubDate;
            }
        }
        /// <summary>
        /// Free slot for callers to attach their own data; it starts null and this class never
        /// reads it.
        /// </summary>
        public Object Tag
        {
            get
            {
                return tag;
            }
            set
            {
                tag = value;
            }
        }
        private Object tag = null;

        /// <summary>
        /// These entries are regular expressions, not literal text: '.' matches any character, and a
        /// literal '?' is escaped.
        /// </summary>
        static string[] badBits = 
        {
                            @"<div>\?\?</div>",
                            @"<b>Body:</b>",
                            @"<div><b>Expires:</b> ../../....</div>"
                        };

        /// <summary>
        /// The body is cleaned before it is stored: for example "A&lt;div&gt;??&lt;/div&gt;B??C"
        /// first loses the placeholder div, then its remaining ?? becomes a space, leaving "AB C".
        /// A null body makes Regex.Replace throw ArgumentNullException.
        /// </summary>
        public MessageItem(string inTitle, string inBodyString, string inPubDate, FeedDescription inFeed, int inNumber)
        {
            title = inTitle;
            feed = inFeed;

            // get rid of various bad things
            foreach (string b in badBits)
            {
                // Patterns are applied in order, so a "??" placeholder div is removed before any
                // remaining "??" is replaced with a space.
                inBodyString = Regex.Replace(inBodyString, b, "");
            }
            inBodyString = Regex.Replace(inBodyString, @"\?\?", " ");
            bodyString = inBodyString;
            pubDate = inPubDate;
            number = inNumber;
        }


        /// <summary>
        /// Produces two lines, e.g. "No: 1 Title: Welcome Pubdate: &lt;time&gt;" then " Body:
        /// &lt;body&gt;", each ended by AppendLine's newline.
        /// </summary>
        public override string ToString()
        {
            StringBuilder s = new StringBuilder();
            s.Append("No: ");
            s.Append(number.ToString());
            s.Append(" Title: ");
            s.Append(title);
            s.Append(" Pubdate: ");
            s.AppendLine(pubDate);
            s.Append(" Body: ");
            s.AppendLine(bodyString);

            return s.ToString();
        }
    }

    

}
