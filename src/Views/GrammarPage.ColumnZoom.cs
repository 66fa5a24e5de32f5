/*
 * Steps the text size of one conjugation column on the grammar tab page through a fixed cycle each
 * time it is called. The caller passes a column key such as "sloT1". The method reads the current
 * FontSize of that column's first cell, picks the next size, and writes it to every cell of the
 * column in one chained assignment. The FontSize values on the page's views are the only state,
 * and they hold each column's place in the cycle. Columns are independent, so zooming one leaves
 * the others as they are.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace veldeTec.Views
{
	public partial class GrammarPage : Xamarin.Forms.TabbedPage
	{
        #region Methods
        // performed when the user wants to change the zoom for a conjugation column
        protected void OnClickConjCol(string tense)
        {
            // Holds the size chosen by the inner switch. It stays 0 if the current size matches
            // none of the cases, and that 0 is then written to the whole column.
            double fs = 0;

            // Only keys with a case below do anything. Any other string, including null, matches
            // no case, and every font size stays as it was.
            switch (tense)
            {
                #region sloT
                // Each column case has the same shape: read one cell's size, map it to the next
                // size, then assign that size to all cells of the column.
                case "sloT1":
                    // Only the column's first cell is read. This works because the chained
                    // assignment below always sets every cell in the column to the same value, so
                    // that cell speaks for the rest.
                    switch (sloT1ioAre.FontSize)
                    {
                        // FontSize is a double, so these cases match only exact values. A current
                        // size of 0 jumps straight to 16, the middle of the cycle.
                        case 0:
                            fs = 16;
                            break;
                        // The regular cycle is 12, 14, 16, 18, 20 and back to 12. From 14, for
                        // example, one call gives 16 and five calls return to 14.
                        case 12:
                            fs = 14;
                            break;
                        case 14:
                            fs = 16;
                            break;
                        case 16:
                            fs = 18;
                            break;
                        case 18:
                            fs = 20;
                            break;
                        // The largest size wraps around to the smallest rather than growing
                        // further, so repeated calls never push the size past 20.
                        case 20:
                            fs = 12;
                            break;
                    }
                    // Chained assignment evaluates right to left and gives all 24 cells of this
                    // column the value fs. Adding a cell to the column means adding it to this
                    // chain, or it will drift out of step with the cell read above.
                    sloT1ioAre.FontSize = sloT1ioEre.FontSize = sloT1ioIre.FontSize = sloT1ioRre.FontSize = sloT1tuAre.FontSize = sloT1tuEre.FontSize = sloT1tuIre.FontSize = sloT1tuRre.FontSize = sloT1luAre.FontSize = sloT1luEre.FontSize = sloT1luIre.FontSize = sloT1luRre.FontSize = sloT1noAre.FontSize = sloT1noEre.FontSize = sloT1noIre.FontSize = sloT1noRre.FontSize = sloT1voAre.FontSize = sloT1voEre.FontSize = sloT1voIre.FontSize = sloT1voRre.FontSize = sloT1loAre.FontSize = sloT1loEre.FontSize = sloT1loIre.FontSize = sloT1loRre.FontSize = fs;
                    // Ends the outer case so only the one requested column changes.
                    break;
                // Same cycle as the first column, but it reads and writes only this column's own
                // cells.
                case "sloT2":
                    // As before, this column's first cell alone decides the next size for all of
                    // its cells.
                    switch (sloT2ioAre.FontSize)
                    {
                        case 0:
                            fs = 16;
                            break;
                        case 12:
                            fs = 14;
                            break;
                        case 14:
                            fs = 16;
                            break;
                        case 16:
                            fs = 18;
                            break;
                        case 18:
                            fs = 20;
                            break;
                        case 20:
                            fs = 12;
                            break;
                    }
                    // Sets all 24 cells of this column to fs, keeping them equal for the next
                    // read.
                    sloT2ioAre.FontSize = sloT2ioEre.FontSize = sloT2ioIre.FontSize = sloT2ioRre.FontSize = sloT2tuAre.FontSize = sloT2tuEre.FontSize = sloT2tuIre.FontSize = sloT2tuRre.FontSize = sloT2luAre.FontSize = sloT2luEre.FontSize = sloT2luIre.FontSize = sloT2luRre.FontSize = sloT2noAre.FontSize = sloT2noEre.FontSize = sloT2noIre.FontSize = sloT2noRre.FontSize = sloT2voAre.FontSize = sloT2voEre.FontSize = sloT2voIre.FontSize = sloT2voRre.FontSize = sloT2loAre.FontSize = sloT2loEre.FontSize = sloT2loIre.FontSize = sloT2loRre.FontSize = fs;
                    break;
                // The third column follows the same read, map and assign steps.
                case "sloT3":
                    switch (sloT3ioAre.FontSize)
                    {
                        case 0:
                            fs = 16;
                            break;
                        case 12:
                            fs = 14;
                            break;
                        case 14:
                            fs = 16;
                            break;
                        case 16:
                            fs = 18;
                            break;
                        case 18:
                            fs = 20;
                            break;
                        case 20:
                            fs = 12;
                            break;
                    }
                    // All 24 cells of this column receive the new size together.
                    sloT3ioAre.FontSize = sloT3ioEre.FontSize = sloT3ioIre.FontSize = sloT3ioRre.FontSize = sloT3tuAre.FontSize = sloT3tuEre.FontSize = sloT3tuIre.FontSize = sloT3tuRre.FontSize = sloT3luAre.FontSize = sloT3luEre.FontSize = sloT3luIre.FontSize = sloT3luRre.FontSize = sloT3noAre.FontSize = sloT3noEre.FontSize = sloT3noIre.FontSize = sloT3noRre.FontSize = sloT3voAre.FontSize = sloT3voEre.FontSize = sloT3voIre.FontSize = sloT3voRre.FontSize = sloT3loAre.FontSize = sloT3loEre.FontSize = sloT3loIre.FontSize = sloT3loRre.FontSize = fs;
                    break;
                // The fourth column uses the same mapping, so a size of 20 here also wraps to 12.
                case "sloT4":
                    switch (sloT4ioAre.FontSize)
                    {
                        case 0:
                            fs = 16;
                            break;
                        case 12:
                            fs = 14;
                            break;
                        case 14:
                            fs = 16;
                            break;
                        case 16:
                            fs = 18;
                            break;
                        case 18:
                            fs = 20;
                            break;
                        case 20:
                            fs = 12;
                            break;
                    }
                    // Writes fs to the column's 24 cells in one chained statement.
                    sloT4ioAre.FontSize = sloT4ioEre.FontSize = sloT4ioIre.FontSize = sloT4ioRre.FontSize = sloT4tuAre.FontSize = sloT4tuEre.FontSize = sloT4tuIre.FontSize = sloT4tuRre.FontSize = sloT4luAre.FontSize = sloT4luEre.FontSize = sloT4luIre.FontSize = sloT4luRre.FontSize = sloT4noAre.FontSize = sloT4noEre.FontSize = sloT4noIre.FontSize = sloT4noRre.FontSize = sloT4voAre.FontSize = sloT4voEre.FontSize = sloT4voIre.FontSize = sloT4voRre.FontSize = sloT4loAre.FontSize = sloT4loEre.FontSize = sloT4loIre.FontSize = sloT4loRre.FontSize = fs;
                    break;
                // The fifth column is handled like the others. Its state lives only in its own
                // cells' FontSize values.
                case "sloT5":
                    switch (sloT5ioAre.FontSize)
                    {
                        case 0:
                            fs = 16;
                            break;
                        case 12:
                            fs = 14;
                            break;
                        case 14:
                            fs = 16;
                            break;
                        case 16:
                            fs = 18;
                            break;
                        case 18:
                            fs = 20;
                            break;
                        case 20:
                            fs = 12;
                            break;
                    }
                    // Assigns the chosen size to every cell listed for this column.
                    sloT5ioAre.FontSize = sloT5ioEre.FontSize = sloT5ioIre.FontSize = sloT5ioRre.FontSize = sloT5tuAre.FontSize = sloT5tuEre.FontSize = sloT5tuIre.FontSize = sloT5tuRre.FontSize = sloT5luAre.FontSize = sloT5luEre.FontSize = sloT5luIre.FontSize = sloT5luRre.FontSize = sloT5noAre.FontSize = sloT5noEre.FontSize = sloT5noIre.FontSize = sloT5noRre.FontSize = sloT5voAre.FontSize = sloT5voEre.FontSize = sloT5voIre.FontSize = sloT5voRre.FontSize = sloT5loAre.FontSize = sloT5loEre.FontSize = sloT5loIre.FontSize = sloT5loRre.FontSize = fs;
                    break;
                // The sixth column, with the same cycle and the same 0-to-16 start.
                case "sloT6":
                    switch (sloT6ioAre.FontSize)
                    {
                        case 0:
                            fs = 16;
                            break;
                        case 12:
                            fs = 14;
                            break;
                        case 14:
                            fs = 16;
                            break;
                        case 16:
                            fs = 18;
                            break;
                        case 18:
                            fs = 20;
                            break;
                        case 20:
                            fs = 12;
                            break;
                    }
                    // Keeps all 24 cells of this column at one size.
                    sloT6ioAre.FontSize = sloT6ioEre.FontSize = sloT6ioIre.FontSize = sloT6ioRre.FontSize = sloT6tuAre.FontSize = sloT6tuEre.FontSize = sloT6tuIre.FontSize = sloT6tuRre.FontSize = sloT6luAre.FontSize = sloT6luEre.FontSize = sloT6luIre.FontSize = sloT6luRre.FontSize = sloT6noAre.FontSize = sloT6noEre.FontSize = sloT6noIre.FontSize = sloT6noRre.FontSize = sloT6voAre.FontSize = sloT6voEre.FontSize = sloT6voIre.FontSize = sloT6voRre.FontSize = sloT6loAre.FontSize = sloT6loEre.FontSize = sloT6loIre.FontSize = sloT6loRre.FontSize = fs;
                    break;
                // The seventh column, with the same steps.
                case "sloT7":
                    switch (sloT7ioAre.FontSize)
                    {
                        case 0:
                            fs = 16;
                            break;
                        case 12:
                            fs = 14;
                            break;
                        case 14:
                            fs = 16;
                            break;
                        case 16:
                            fs = 18;
                            break;
                        case 18:
                            fs = 20;
                            break;
                        case 20:
                            fs = 12;
                            break;
                    }
                    // Writes the new size to the column's 24 cells.
                    sloT7ioAre.FontSize = sloT7ioEre.FontSize = sloT7ioIre.FontSize = sloT7ioRre.FontSize = sloT7tuAre.FontSize = sloT7tuEre.FontSize = sloT7tuIre.FontSize = sloT7tuRre.FontSize = sloT7luAre.FontSize = sloT7luEre.FontSize = sloT7luIre.FontSize = sloT7luRre.FontSize = sloT7noAre.FontSize = sloT7noEre.FontSize = sloT7noIre.FontSize = sloT7noRre.FontSize = sloT7voAre.FontSize = sloT7voEre.FontSize = sloT7voIre.FontSize = sloT7voRre.FontSize = sloT7loAre.FontSize = sloT7loEre.FontSize = sloT7loIre.FontSize = sloT7loRre.FontSize = fs;
                    break;
                // This key and the following "sloT0" are matched by exact string, so the caller
                // must pass them in exactly this form.
                case "sloT9":
                    switch (sloT9ioAre.FontSize)
                    {
                        case 0:
                            fs = 16;
                            break;
                        case 12:
                            fs = 14;
                            break;
                        case 14:
                            fs = 16;
                            break;
                        case 16:
                            fs = 18;
                            break;
                        case 18:
                            fs = 20;
                            break;
                        case 20:
                            fs = 12;
                            break;
                    }
                    // Sets all 24 cells of this column to fs.
                    sloT9ioAre.FontSize = sloT9ioEre.FontSize = sloT9ioIre.FontSize = sloT9ioRre.FontSize = sloT9tuAre.FontSize = sloT9tuEre.FontSize = sloT9tuIre.FontSize = sloT9tuRre.FontSize = sloT9luAre.FontSize = sloT9luEre.FontSize = sloT9luIre.FontSize = sloT9luRre.FontSize = sloT9noAre.FontSize = sloT9noEre.FontSize = sloT9noIre.FontSize = sloT9noRre.FontSize = sloT9voAre.FontSize = sloT9voEre.FontSize = sloT9voIre.FontSize = sloT9voRre.FontSize = sloT9loAre.FontSize = sloT9loEre.FontSize = sloT9loIre.FontSize = sloT9loRre.FontSize = fs;
                    break;
                // The cycle here is the same as in every other column, but this column has fewer
                // cells.
                case "sloT0":
                    // Reads this column's first cell, which again stands for the column's current
                    // size.
                    switch (sloT0ioAre.FontSize)
                    {
                        case 0:
                            fs = 16;
                            break;
                        case 12:
                            fs = 14;
                            break;
                        case 14:
                            fs = 16;
                            break;
                        case 16:
                            fs = 18;
                            break;
                        case 18:
                            fs = 20;
                            break;
                        case 20:
                            fs = 12;
                            break;
                    }
                    // This column's chain sets only four cells, so only those four are zoomed. Any
                    // cell added to this column must join this assignment to keep the same size.
                    sloT0ioAre.FontSize = sloT0tuAre.FontSize = sloT0luAre.FontSize = sloT0noAre.FontSize = fs;
                    // Leaves the outer switch after the last column is handled.
                    break;
                    #endregion
            }
        }
        #endregion
    }
}
