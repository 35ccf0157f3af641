/*
 * A mutable holder for one message with status, detail, source, error, name, id and translation
 * parameters. Every property is virtual, so subclasses may override them.
 */
using System.Collections.Generic;
namespace Brimeto.Licensing.V2
{
    public class Message
    {
        public virtual int Status { get; set; }

        public virtual string Detail { get; set; }

        public virtual string Source { get; set; }

        public virtual string Error { get; set; }

        public virtual string Name { get; set; }

        public virtual string Id { get; set; }

        public virtual IList<string> TranslationParameters { get; set; }
    }
}
