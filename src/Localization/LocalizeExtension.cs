using EirLibrary.Localization;
using EirLibrary.Tools;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Markup;

namespace Eir.Localization
{
    /// <summary>
    /// Provides localized string
    /// </summary>
    [MarkupExtensionReturnType(typeof(string))]
    public class LocalizeExtension : MarkupExtension
    {
        /// <summary>
        /// Message Id in Message.cs.
        /// Example : {localizemarkup:Localize AProperty}
        /// </summary>
        string messageId;

        public LocalizeExtension(string messageId)
        {
            this.messageId = messageId;
        }

        /// <summary>
        /// Get the message related to the Id in setter
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <returns>The message string to place to the GUI field</returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Not for the conversion from resource. Not in Design ?
            if (!DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                return Message.Get(messageId);
            }
            else
            {
                return messageId;
            }
        }
    }
}
