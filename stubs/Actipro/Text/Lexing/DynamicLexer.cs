// Stand-in for ActiproSoftware.Text.Lexing.Implementation (Actipro's dynamic lexer, served by no registry): the
// lexical states, scopes, pattern groups and transitions a language is built from. It keeps the definition it is
// given; it does not lex.
using System;
using System.Collections.Generic;
using ActiproSoftware.Text.Lexing;

namespace ActiproSoftware.Text.Lexing
{
    public interface ILexicalState
    {
        int Id { get; }

        string Key { get; }

        IList<ILexicalState> ChildLexicalStates { get; }
    }

    public interface ILexicalScope
    {
    }

    public interface ILexicalStateTransition
    {
        ISyntaxLanguage TransitionLanguage { get; }

        ILexicalState TransitionState { get; }
    }
}

namespace ActiproSoftware.Text.Lexing.Implementation
{
    public enum DynamicLexicalPatternType
    {
        Explicit,
        Regex
    }

    public class DynamicLexer : IMergableLexer
    {
        public DynamicLexer()
        {
            LexicalStates = new List<DynamicLexicalState>();
            DefaultLexicalState = new DynamicLexicalState(0, "Default");
            LexicalStates.Add(DefaultLexicalState);
        }

        public string Key { get; set; }

        public IList<DynamicLexicalState> LexicalStates { get; }

        public DynamicLexicalState DefaultLexicalState { get; }

        public int ChangeBatchDepth { get; private set; }

        public IDisposable CreateChangeBatch()
        {
            ChangeBatchDepth++;
            return new ChangeBatch(this);
        }

        sealed class ChangeBatch : IDisposable
        {
            DynamicLexer lexer;

            public ChangeBatch(DynamicLexer lexer)
            {
                this.lexer = lexer;
            }

            public void Dispose()
            {
                if (lexer != null)
                {
                    lexer.ChangeBatchDepth--;
                    lexer = null;
                }
            }
        }
    }

    public class DynamicLexicalState : ILexicalState
    {
        public DynamicLexicalState(int id, string key)
        {
            Id = id;
            Key = key;
            ChildLexicalStates = new List<ILexicalState>();
            LexicalScopes = new List<ILexicalScope>();
        }

        public int Id { get; }

        public string Key { get; }

        public string DefaultTokenKey { get; set; }

        public IList<ILexicalState> ChildLexicalStates { get; }

        public IList<ILexicalScope> LexicalScopes { get; }

        public ILexicalStateTransition Transition { get; set; }
    }

    public abstract class LexicalScopeBase : ILexicalScope
    {
    }

    public class DynamicLexicalScope : LexicalScopeBase
    {
        public DynamicLexicalPatternGroup StartLexicalPatternGroup { get; set; }

        public DynamicLexicalPatternGroup EndLexicalPatternGroup { get; set; }
    }

    public class DynamicLexicalPatternGroup
    {
        public DynamicLexicalPatternGroup(DynamicLexicalPatternType type, string tokenKey, IClassificationType classificationType)
        {
            Type = type;
            TokenKey = tokenKey;
            ClassificationType = classificationType;
            Patterns = new List<DynamicLexicalPattern>();
        }

        public DynamicLexicalPatternType Type { get; }

        public string TokenKey { get; }

        public IClassificationType ClassificationType { get; }

        public IList<DynamicLexicalPattern> Patterns { get; }
    }

    public class DynamicLexicalPattern
    {
        public DynamicLexicalPattern(string pattern)
        {
            Pattern = pattern;
        }

        public string Pattern { get; }
    }

    public class LexicalStateTransition : ILexicalStateTransition
    {
        public LexicalStateTransition(ISyntaxLanguage transitionLanguage, ILexicalState transitionState, ILexicalScope exitScope)
        {
            TransitionLanguage = transitionLanguage;
            TransitionState = transitionState;
            ExitScope = exitScope;
        }

        public ISyntaxLanguage TransitionLanguage { get; }

        public ILexicalState TransitionState { get; }

        public ILexicalScope ExitScope { get; }
    }
}
