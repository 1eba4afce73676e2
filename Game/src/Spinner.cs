/*
 * Replaces each {a|b} group with what Roll returns for its '|'-separated options; nested groups
 * resolve innermost first, and an unclosed '{' throws FormatException.
 */
using JamSuite;
using System; 
 
public static class Spinner {
    public static string Spin(this string content) {
        var lbrace = content.IndexOf('{');
        if (lbrace == -1) return content;

        var rbrace = content.IndexOf('}');
        if (rbrace < lbrace) return content;

        // Spinning the remainder first means the next '}' in it closes this group.
        var recur = Spin(content.Substring(lbrace+1));
        rbrace = recur.IndexOf('}');
        if (rbrace == -1) throw new FormatException("Unbalanced brace.");

        return content.Substring(0, lbrace) 
            + recur.Substring(0, rbrace).Split('|').Roll()
            + Spin(recur.Substring(rbrace+1));
    }
}
