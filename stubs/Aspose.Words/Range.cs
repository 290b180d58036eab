// Stand-in for Aspose.Words (paid licence, not available here): only the members this project calls, on DocumentFormat.OpenXml.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Aspose.Words.Replacing;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    /// <summary>The text of a document: its body, headers and footers, paragraph by paragraph.</summary>
    public class Range
    {
        private readonly Document _doc;

        internal Range(Document doc)
        {
            _doc = doc;
        }

        /// <summary>
        /// Matches within each paragraph's text, also across runs. For each match the runs are split
        /// so that the match begins a run (the MatchNode given to the callback); when replaced, that
        /// run takes the replacement and the other runs of the match go. Returns the number replaced.
        /// </summary>
        public int Replace(Regex pattern, string replacement, FindReplaceOptions options)
        {
            bool backward = options != null && options.Direction == FindReplaceDirection.Backward;
            IReplacingCallback callback = options?.ReplacingCallback;
            List<W.Paragraph> paragraphs = _doc.StoryRoots().SelectMany(r => r.Descendants<W.Paragraph>()).ToList();
            if (backward)
                paragraphs.Reverse();
            int count = 0;
            foreach (W.Paragraph paragraph in paragraphs)
            {
                // A callback may have removed paragraphs that were still waiting.
                if (OpenXmlText.IsAttached(paragraph))
                    count += ReplaceIn(paragraph, pattern, replacement ?? "", callback, backward);
            }
            return count;
        }

        private int ReplaceIn(W.Paragraph paragraph, Regex pattern, string replacement, IReplacingCallback callback, bool backward)
        {
            List<Match> matches = pattern.Matches(OpenXmlText.ParagraphText(paragraph)).Cast<Match>().Where(m => m.Length > 0).ToList();
            if (matches.Count == 0)
                return 0;
            foreach (Match match in matches)
            {
                OpenXmlText.SplitAt(paragraph, match.Index + match.Length, true);
                OpenXmlText.SplitAt(paragraph, match.Index, false);
            }

            // Each match as the runs it covers, held by element so later edits cannot shift them.
            List<W.Run> runs = OpenXmlText.RunsOf(paragraph);
            List<int> starts = new List<int>();
            int offset = 0;
            foreach (W.Run run in runs)
            {
                starts.Add(offset);
                offset += OpenXmlText.RunText(run).Length;
            }
            List<List<W.Run>> covered = matches.Select(m => runs.Where((r, i) => Covers(m, starts[i], OpenXmlText.RunText(r).Length)).ToList()).ToList();

            int count = 0;
            for (int k = 0; k < matches.Count; k++)
            {
                int index = backward ? matches.Count - 1 - k : k;
                List<W.Run> matchRuns = covered[index];
                W.Run first = matchRuns.FirstOrDefault();
                if (first == null || !OpenXmlText.IsAttached(first))
                    continue;
                string value = replacement;
                if (callback != null)
                {
                    ReplacingArgs args = new ReplacingArgs(matches[index], Node.Wrap(_doc, first), replacement);
                    if (callback.Replacing(args) != ReplaceAction.Replace)
                        continue;
                    value = args.Replacement ?? "";
                }
                foreach (W.Run run in matchRuns.Skip(1).Where(r => r.Parent != null))
                    run.Remove();
                if (first.Parent != null)
                {
                    if (value.Length == 0)
                        first.Remove();
                    else
                        OpenXmlText.SetRunText(first, value);
                }
                count++;
            }
            return count;
        }

        /// <summary>Runs with text inside the match; empty runs only strictly inside it.</summary>
        private static bool Covers(Match match, int start, int length)
        {
            int end = match.Index + match.Length;
            return length > 0 ? start >= match.Index && start + length <= end : start > match.Index && start < end;
        }
    }
}
