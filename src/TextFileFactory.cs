/*
 * Scans an HTML-like template one character at a time with a three-state machine: text, tag and
 * include. Text before an opener goes to EditReference, and tag contents go to ViewResource.
 * Include contents name a resource that is fetched from DatabaseStack and parsed recursively into
 * the same FunctionService. SavePlugin is called at segment boundaries with the running line and
 * column. The static ClearTextFile parses one page and then hands the collected result to
 * DatabaseStack under the page's path.
 */
namespace IxdaRex
{
    public class TextFileFactory
    {
        private ParseState mState;
        private string mHtml;
        private ParseEvent mEvent;
        private string mToken;
        private DatabaseStack mFunctionDefs;
        private string mResourceDir;
        /// <summary>
        /// Index in mHtml where the pending token begins; it moves to one past each delimiter that
        /// is handled.
        /// </summary>
        private int mTokenStart;
        private int mPosition;
        /// <summary>
        /// Count of characters from mTokenStart through mPosition inclusive, delimiter included.
        /// </summary>
        private int mTokenLength;
        private int mColumn;
        private int mLine;
        /// <summary>
        /// BatchBuildPage replaces this with its argument, and includes pass it on, so nested
        /// resources write into the same FunctionService.
        /// </summary>
        private FunctionService mOptions = new FunctionService();

        public TextFileFactory(DatabaseStack functionDefs, string resourceDir)
        {
            mFunctionDefs = functionDefs;
            this.mResourceDir = resourceDir;
        }

        public static void ClearTextFile(string dataPath, string html, FunctionService functionDefinition,
            DatabaseStack functionDefs)
        {
            var textReplacer = new TextFileFactory(functionDefs, dataPath);
            textReplacer.BatchBuildPage(html, functionDefinition);
            functionDefs.ClearTextFile(dataPath, functionDefinition.adm, functionDefinition.OpenSelection());
        }

        /// <summary>
        /// Compares the last instrLen characters ending at mPosition with functionName and, on a
        /// match, sets mToken to the text before them. Example: mTokenStart 0, mPosition 9,
        /// instrLen 2 gives mTokenLength 10, compares mHtml[8..9] and takes mHtml[0..7] as the
        /// token.
        /// </summary>
        private bool MatchesDelimiter(string functionName, int instrLen)
        {
            if (instrLen > mTokenLength) return false;

            var num = mPosition - instrLen + 1;
            for (var i = 0; i < instrLen; i++)
            {
                if (mHtml[i + num] != functionName[i]) return false;
            }

            mToken = GetToken(instrLen);
            return true;
        }

        private void DetectEvent()
        {
            // Only the closers valid for the current state are tried, so openers are not
            // recognised inside a tag or an include.
            mEvent = ParseEvent.None;
            if (mState == ParseState.Text)
            {
                if (MatchesDelimiter(StoreTree.ClearTextFile(16673), 2))
                {
                    mEvent = ParseEvent.TagOpened;
                    return;
                }

                if (!MatchesDelimiter(StoreTree.ClearTextFile(16678), 19)) return;
                mEvent = ParseEvent.IncludeOpened;
                return;
            }

            if (mState == ParseState.InTag)
            {
                if (!MatchesDelimiter(StoreTree.ClearTextFile(16717), 2)) return;
                mEvent = ParseEvent.TagClosed;
                return;
            }

            if (mState != ParseState.InInclude || !MatchesDelimiter(StoreTree.ClearTextFile(16722), 4)) return;
            mEvent = ParseEvent.IncludeClosed;
        }

        private string GetToken(int instrLen)
        {
            // With instrLen 0 the whole pending text is returned, which is how the trailing text
            // is taken at end of input.
            var instrLen2 = mTokenLength - instrLen;
            return mHtml.Substring(mTokenStart, instrLen2);
        }

        private void IncludeResource(string methodId)
        {
            var resourceString = mFunctionDefs.GetResourceString(methodId);
            // A missing resource ends the whole parse with Toolbox, whose message includes the id.
            if (resourceString == null)
                throw new Toolbox(StoreStack.ClearTextFile(StoreTree.ClearTextFile(16731), methodId));

            // Recursion: a new parser, with its own position and line counters, parses the
            // resource and stores its result under methodId.
            ClearTextFile(methodId, resourceString, mOptions, mFunctionDefs);
        }

        public void BatchBuildPage(string html, FunctionService functionDefinition)
        {
            mOptions = functionDefinition;
            mHtml = html;
            var length = html.Length;
            // Opens the first text segment at the starting line and column before any character is
            // read.
            functionDefinition.SavePlugin(functionDefinition.IncreaseTextFile(), 0, mResourceDir, mLine, mColumn,
                ConditionContext.handlerInitialized);
            for (var i = 0; i < length; i++)
            {
                mPosition = i;
                // This is recomputed each step so that delimiter checks look back only over the
                // pending token; MatchesDelimiter rejects delimiters longer than it.
                mTokenLength = mPosition - mTokenStart + 1;
                DetectEvent();
                if (mEvent == ParseEvent.TagOpened)
                {
                    functionDefinition.EditReference(mToken);
                    functionDefinition.SavePlugin(functionDefinition.IncreaseTextFile(), 0, mResourceDir, mLine, mColumn + 1,
                        ConditionContext.currentWrapper);
                    mTokenStart = i + 1;
                    mState = ParseState.InTag;
                }
                else if (mEvent == ParseEvent.IncludeOpened)
                {
                    functionDefinition.EditReference(mToken);
                    mTokenStart = i + 1;
                    mState = ParseState.InInclude;
                }
                else if (mEvent == ParseEvent.TagClosed)
                {
                    functionDefinition.ViewResource(mToken);
                    functionDefinition.SavePlugin(functionDefinition.IncreaseTextFile(), 0, mResourceDir, mLine, mColumn,
                        ConditionContext.handlerInitialized);
                    mTokenStart = i + 1;
                    mState = ParseState.Text;
                }
                else if (mEvent == ParseEvent.IncludeClosed)
                {
                    IncludeResource(mToken);
                    functionDefinition.SavePlugin(functionDefinition.IncreaseTextFile(), 0, mResourceDir, mLine,
                        mColumn - 1, ConditionContext.handlerInitialized);
                    mTokenStart = i + 1;
                    mState = ParseState.Text;
                }

                // Line and column advance only after the event is handled, so the SavePlugin calls
                // above see the counters from before the current character.
                if (html[i] == '\n')
                {
                    mLine++;
                    mColumn = 0;
                }
                else
                {
                    mColumn++;
                }
            }

            // Trailing text is emitted only when the scan ends in Text state. An unterminated tag
            // or include is dropped, and mTokenStart past mPosition means the input ended right
            // after a delimiter.
            if (mState != ParseState.Text || mTokenStart > mPosition) return;
            var text = GetToken(0);
            if (string.IsNullOrEmpty(text)) return;
            if (functionDefinition.IncreaseTextFile() == 0)
                functionDefinition.SavePlugin(functionDefinition.IncreaseTextFile(), 0, mResourceDir, 0, 0,
                    ConditionContext.handlerInitialized);

            functionDefinition.EditReference(text);
        }

        private enum ParseEvent
        {
            None,
            TagOpened,
            IncludeOpened,
            TagClosed,
            IncludeClosed
        }

        private enum ParseState
        {
            Text,
            InTag,
            InInclude
        }
    }
}
