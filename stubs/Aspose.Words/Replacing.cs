// Stand-in for Aspose.Words (paid licence, not available here): only the members this project calls, on DocumentFormat.OpenXml.
using System.Text.RegularExpressions;

namespace Aspose.Words.Replacing
{
    public enum FindReplaceDirection
    {
        Forward,
        Backward
    }

    public enum ReplaceAction
    {
        Replace,
        Skip
    }

    public interface IReplacingCallback
    {
        ReplaceAction Replacing(ReplacingArgs args);
    }

    public class FindReplaceOptions
    {
        public FindReplaceDirection Direction { get; set; }

        public IReplacingCallback ReplacingCallback { get; set; }
    }

    public class ReplacingArgs
    {
        internal ReplacingArgs(Match match, Node matchNode, string replacement)
        {
            Match = match;
            MatchNode = matchNode;
            Replacement = replacement;
        }

        public Match Match { get; }

        /// <summary>The run the match starts with: runs are split so that the matched text begins a run.</summary>
        public Node MatchNode { get; }

        public string Replacement { get; set; }
    }
}
