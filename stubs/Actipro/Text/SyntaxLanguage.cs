// Stand-in for ActiproSoftware.Text.ISyntaxLanguage and SyntaxLanguage (Actipro text model, served by no
// registry): a language with its key, its lexer and the services registered on it.
using System;
using System.Collections.Generic;
using ActiproSoftware.Text.Lexing;

namespace ActiproSoftware.Text
{
    public interface ISyntaxLanguage
    {
        string Key { get; }

        void RegisterService<T>(T service) where T : class;

        T GetService<T>() where T : class;

        ILexer GetLexer();
    }
}

namespace ActiproSoftware.Text.Implementation
{
    public class SyntaxLanguage : ISyntaxLanguage
    {
        readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public SyntaxLanguage(string key)
        {
            Key = key;
        }

        public string Key { get; }

        public void RegisterService<T>(T service) where T : class
        {
            services[typeof(T)] = service;
        }

        public T GetService<T>() where T : class
        {
            object service;
            return services.TryGetValue(typeof(T), out service) ? (T)service : null;
        }

        public ILexer GetLexer()
        {
            return GetService<ILexer>();
        }
    }

    public class SyntaxLanguageDefinitionSerializer
    {
        public ISyntaxLanguage LoadFromFile(string path)
        {
            var definition = System.Xml.Linq.XDocument.Load(path).Root;
            var key = (string)definition.Attribute("Key") ?? System.IO.Path.GetFileNameWithoutExtension(path);
            var language = new SyntaxLanguage(key);
            language.RegisterService<ILexer>(new ActiproSoftware.Text.Lexing.Implementation.DynamicLexer { Key = key });
            return language;
        }
    }
}
