/*
 * Gives grids of view fields on a page their tap handling. SetupGestureRecognizers takes one
 * label, picks the grid that label names and adds a new TapGestureRecognizer to each view in it.
 * Each recognizer's Command calls OnClickConjCol with a fixed grid string. Labels "T0" to "T7"
 * lead to "sloT0" to "sloT7", while "I1" leads to "sloT9". Every view of one grid sends the same
 * string, so the handler learns which grid was tapped but never which view. "T0" reaches four
 * views and each other label reaches 24, so one call per label adds 196 recognizers in total.
 */
namespace veldeTec.Views
{
    using Xamarin.Forms;

    public partial class GrammarPage
    {
        /// <summary>
        /// Dispatches on tense with the ordinal, case-sensitive match that any C# switch on a
        /// string uses, so "t1" or "T1 " matches no case. There is no default branch: an unknown
        /// label, an empty string or null leaves the switch, adds nothing and raises no exception.
        /// Inside a case the Adds run top to bottom. Reading GestureRecognizers from a null field
        /// throws NullReferenceException at that point, and the views wired before it in that case
        /// keep their recognizers. Example: "T4" adds 24 recognizers, and a tap on sloT4noEre then
        /// calls OnClickConjCol("sloT4").
        /// </summary>
        void SetupGestureRecognizers(string tense)
        {
            // The label passed in and the string the lambdas send have different forms. For T0
            // through T7 the digit carries over, so "T5" leads to "sloT5", but "I1" leads to
            // "sloT9". The handler receives the sloT form and never sees the label that was given
            // to this method.
            switch (tense)
            {
                // This is the smallest case, with four views: sloT0ioAre, sloT0tuAre, sloT0luAre
                // and sloT0noAre, all ending in Are. No Ere, Ire or Rre field and no vo or lo
                // field is wired for this grid. After a "T0" call, only these four views answer a
                // tap with OnClickConjCol("sloT0").
                case "T0":
                    // Add appends to the view's recognizer list and does not replace what is
                    // there. Calling this method twice with the same tense leaves two
                    // TapGestureRecognizers on each cell. Both commands then run on one tap, so
                    // OnClickConjCol is called twice. Call it once per grid per page instance.
                    this.sloT0ioAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            // The lambda takes no argument, and no CommandParameter is set on the
                            // recognizer, so nothing about the tapped view reaches OnClickConjCol;
                            // the literal is the whole message. The Command is built from an
                            // execute action alone, so its CanExecute reports true and each
                            // recognized tap runs the lambda.
                            this.OnClickConjCol("sloT0");
                        }),
                    });

                    // A second recognizer and a second Command are created for sloT0tuAre instead
                    // of reusing the first pair. Each view owns its own instance, so removing one
                    // view's recognizer later leaves the other views' recognizers in place.
                    this.sloT0tuAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            // The string is the same one sent from sloT0ioAre, so a tap on either
                            // of these two views produces an identical call and the handler has no
                            // way to tell them apart.
                            this.OnClickConjCol("sloT0");
                        }),
                    });

                    this.sloT0luAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            // Each lambda refers to this, so the delegate held by the Command
                            // keeps a reference to the page. The view holds the recognizer, the
                            // recognizer holds the Command, and the Command leads back to the page
                            // through that delegate.
                            this.OnClickConjCol("sloT0");
                        }),
                    });

                    // sloT0noAre is the fourth and last view of this case. If reading
                    // GestureRecognizers from an earlier field had thrown, control would never
                    // reach this line. This view would then have no new recognizer, while the
                    // views before the failure kept theirs.
                    this.sloT0noAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT0");
                        }),
                    });
                    // By this break exactly four recognizers have been added for T0, one per view.
                    // None sets NumberOfTapsRequired, so it stays at its default of 1 and a single
                    // tap runs the command.
                    break;
                // From this case on, each label wires 24 views. They form six rows, io, tu, lu,
                // no, vo and lo, each crossed with the four endings Are, Ere, Ire and Rre. The
                // order of the Adds matters only if one of them throws; otherwise each view is
                // wired independently of the others.
                case "T1":
                    // Row io of the T1 grid holds the first four of 24 Adds. These and the twenty
                    // after them all send "sloT1", so a tap on sloT1ioAre and a tap on sloT1loRre
                    // reach the handler as the same call.
                    this.sloT1ioAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            // The lambda captures only this and a string fixed at compile time. No
                            // loop variable is closed over, so the argument cannot shift between
                            // the moment the case runs and the moment a tap happens.
                            this.OnClickConjCol("sloT1");
                        }),
                    });

                    this.sloT1ioEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT1");
                        }),
                    });

                    this.sloT1ioIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT1");
                        }),
                    });

                    this.sloT1ioRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT1");
                        }),
                    });

                    // With the four Adds of row tu, 8 of T1's 24 recognizers are in place. If any
                    // field of this row is null, the io views stay wired and the views after the
                    // failing one get no new recognizer.
                    this.sloT1tuAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT1");
                        }),
                    });

                    this.sloT1tuEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT1");
                        }),
                    });

                    this.sloT1tuIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT1");
                        }),
                    });

                    this.sloT1tuRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT1");
                        }),
                    });

                    // Row lu brings the count to 12 of 24. Any value OnClickConjCol returns is
                    // dropped here, because the lambda is used as an Action and only runs the call
                    // as a statement.
                    this.sloT1luAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT1");
                        }),
                    });
                    this.sloT1luEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            // This view sends the same string as the other 23 T1 views. Each of
                            // the 24 lambdas in this case holds its own copy of the literal, so
                            // changing the string these views send means editing all 24.
                            this.OnClickConjCol("sloT1");
                        }),
                    });
                    this.sloT1luIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT1");
                        }),
                    });
                    this.sloT1luRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT1");
                        }),
                    });

                    // Row no brings the count to 16 of 24. The views are reached as fields of this
                    // page, so each must already be set when the method runs; a call made before
                    // that throws at the first unset field.
                    this.sloT1noAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT1");
                        }),
                    });
                    this.sloT1noEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT1");
                        }),
                    });
                    this.sloT1noIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT1");
                        }),
                    });
                    this.sloT1noRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT1");
                        }),
                    });

                    // Row vo brings the count to 20, leaving only the lo row of T1.
                    this.sloT1voAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT1");
                        }),
                    });
                    this.sloT1voEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT1");
                        }),
                    });
                    this.sloT1voIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT1");
                        }),
                    });
                    this.sloT1voRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT1");
                        }),
                    });

                    // Row lo adds the last four views and brings T1 to 24 recognizers. sloT1loRre
                    // is the final view wired for this label.
                    this.sloT1loAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT1");
                        }),
                    });
                    this.sloT1loEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT1");
                        }),
                    });
                    this.sloT1loIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT1");
                        }),
                    });
                    this.sloT1loRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT1");
                        }),
                    });
                    // Leaving the T1 case, each of its 24 views has gained one recognizer. If "T0"
                    // had also run once, the page would now hold 4 + 24 = 28 recognizers added by
                    // this method.
                    break;
                // T2 uses the same 24-view layout as T1, with the prefix sloT2, and each lambda
                // sends "sloT2". Running "T1" and "T2" once each yields 48 recognizers, each tied
                // to its own grid's string, so a tap in one grid never reports the other.
                case "T2":
                    // Row io of T2 starts the case. The string sent does not depend on the row or
                    // the ending, only on which case added the recognizer.
                    this.sloT2ioAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            // A tap on this view takes one path: the recognizer sees a single tap,
                            // runs its Command, the Command runs this lambda and the lambda calls
                            // OnClickConjCol with "sloT2". Nothing along the way filters or
                            // changes the argument.
                            this.OnClickConjCol("sloT2");
                        }),
                    });
                    this.sloT2ioEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT2");
                        }),
                    });
                    this.sloT2ioIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT2");
                        }),
                    });
                    this.sloT2ioRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT2");
                        }),
                    });

                    // Row tu; 8 of T2's 24 Adds are done once these four finish.
                    this.sloT2tuAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT2");
                        }),
                    });
                    this.sloT2tuEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT2");
                        }),
                    });
                    this.sloT2tuIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT2");
                        }),
                    });
                    this.sloT2tuRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT2");
                        }),
                    });

                    // Row lu takes T2 to 12 of 24, halfway through the grid. A failure from here
                    // on leaves the io and tu rows wired.
                    this.sloT2luAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT2");
                        }),
                    });
                    this.sloT2luEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT2");
                        }),
                    });
                    this.sloT2luIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT2");
                        }),
                    });
                    this.sloT2luRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT2");
                        }),
                    });

                    // Row no takes T2 to 16 of 24.
                    this.sloT2noAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT2");
                        }),
                    });
                    this.sloT2noEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT2");
                        }),
                    });
                    this.sloT2noIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT2");
                        }),
                    });
                    this.sloT2noRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT2");
                        }),
                    });

                    // Row vo takes T2 to 20 of 24.
                    this.sloT2voAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT2");
                        }),
                    });
                    this.sloT2voEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT2");
                        }),
                    });
                    this.sloT2voIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT2");
                        }),
                    });
                    this.sloT2voRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT2");
                        }),
                    });

                    // Row lo holds the last four Adds of T2; sloT2loRre completes the grid.
                    this.sloT2loAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT2");
                        }),
                    });
                    this.sloT2loEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT2");
                        }),
                    });
                    this.sloT2loIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT2");
                        }),
                    });
                    this.sloT2loRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT2");
                        }),
                    });
                    // After "T0", "T1" and "T2" have each run once, this method has added 4 + 24 +
                    // 24 = 52 recognizers across three grids.
                    break;
                // T3 uses the prefix sloT3 and the string "sloT3". A "T3" call leaves the T1 and
                // T2 grids as they were, so the grids can be wired in any order and at different
                // times.
                case "T3":
                    // Row io of T3 has four views, and the grid string is the same across all of
                    // them.
                    this.sloT3ioAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            // OnClickConjCol runs later, when a tap executes the Command, not
                            // while this method runs. Any exception it throws comes out of tap
                            // handling and not out of SetupGestureRecognizers, which has already
                            // returned by then.
                            this.OnClickConjCol("sloT3");
                        }),
                    });
                    this.sloT3ioEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT3");
                        }),
                    });
                    this.sloT3ioIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT3");
                        }),
                    });
                    this.sloT3ioRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT3");
                        }),
                    });

                    // Row tu; T3 reaches 8 of 24 once these four views are wired.
                    this.sloT3tuAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT3");
                        }),
                    });
                    this.sloT3tuEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT3");
                        }),
                    });
                    this.sloT3tuIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT3");
                        }),
                    });
                    this.sloT3tuRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT3");
                        }),
                    });

                    // Row lu; T3 reaches 12 of 24. Each Add here goes to a different view's
                    // collection, so no two recognizers in this case share a list.
                    this.sloT3luAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT3");
                        }),
                    });
                    this.sloT3luEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT3");
                        }),
                    });
                    this.sloT3luIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT3");
                        }),
                    });
                    this.sloT3luRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT3");
                        }),
                    });

                    // Row no; T3 reaches 16 of 24.
                    this.sloT3noAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT3");
                        }),
                    });
                    this.sloT3noEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT3");
                        }),
                    });
                    this.sloT3noIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT3");
                        }),
                    });
                    this.sloT3noRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT3");
                        }),
                    });

                    // Row vo; T3 reaches 20 of 24.
                    this.sloT3voAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT3");
                        }),
                    });
                    this.sloT3voEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT3");
                        }),
                    });
                    this.sloT3voIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT3");
                        }),
                    });
                    this.sloT3voRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT3");
                        }),
                    });

                    // Row lo; its four Adds complete T3 at 24.
                    this.sloT3loAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT3");
                        }),
                    });
                    this.sloT3loEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT3");
                        }),
                    });
                    this.sloT3loIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT3");
                        }),
                    });
                    this.sloT3loRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT3");
                        }),
                    });
                    // If T0 through T3 have each run once, the running total is 4 + 3 × 24 = 76
                    // recognizers.
                    break;
                // T4 follows the same pattern with sloT4 fields and the string "sloT4". Trace: a
                // call with "T4" reaches this label, the 24 Adds below run, and a later tap on
                // sloT4voIre calls OnClickConjCol("sloT4") once.
                case "T4":
                    // Row io of T4 begins. As in each full case, these four views are the first to
                    // be wired, so they are the ones most likely to be set if the case stops early
                    // on a null field.
                    this.sloT4ioAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            // Like every lambda in this case, this one passes "sloT4". The digit
                            // matches the label's digit, as it does for each label from T0 to T7.
                            this.OnClickConjCol("sloT4");
                        }),
                    });
                    this.sloT4ioEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT4");
                        }),
                    });
                    this.sloT4ioIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT4");
                        }),
                    });
                    this.sloT4ioRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT4");
                        }),
                    });

                    // Row tu; 8 of T4's 24 are done after it.
                    this.sloT4tuAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT4");
                        }),
                    });
                    this.sloT4tuEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT4");
                        }),
                    });
                    this.sloT4tuIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT4");
                        }),
                    });
                    this.sloT4tuRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT4");
                        }),
                    });

                    // Row lu; 12 of 24 for T4.
                    this.sloT4luAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT4");
                        }),
                    });
                    this.sloT4luEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT4");
                        }),
                    });
                    this.sloT4luIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT4");
                        }),
                    });
                    this.sloT4luRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT4");
                        }),
                    });

                    // Row no; 16 of 24 for T4. sloT4noEre, wired in this row, is the view used in
                    // the trace above.
                    this.sloT4noAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT4");
                        }),
                    });
                    this.sloT4noEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT4");
                        }),
                    });
                    this.sloT4noIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT4");
                        }),
                    });
                    this.sloT4noRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT4");
                        }),
                    });

                    // Row vo; 20 of 24 for T4. sloT4voIre is wired here, one line after
                    // sloT4voEre.
                    this.sloT4voAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT4");
                        }),
                    });
                    this.sloT4voEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT4");
                        }),
                    });
                    this.sloT4voIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT4");
                        }),
                    });
                    this.sloT4voRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT4");
                        }),
                    });

                    // Row lo; its four Adds bring T4 to its full 24.
                    this.sloT4loAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT4");
                        }),
                    });
                    this.sloT4loEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT4");
                        }),
                    });
                    this.sloT4loIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT4");
                        }),
                    });
                    this.sloT4loRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT4");
                        }),
                    });
                    // With T0 through T4 each run once, 100 recognizers have been added: 4 for T0
                    // and 24 for each of the other four labels.
                    break;
                // T5 wires the sloT5 grid and sends "sloT5". The switch has already ruled out the
                // earlier labels, and a string that matches none of the nine labels never reaches
                // any case body.
                case "T5":
                    // Row io of T5 holds four views, each with its own newly created recognizer.
                    this.sloT5ioAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            // Each Command built here is referenced only through its recognizer's
                            // Command property. Nothing in this method keeps a handle to it, so
                            // reaching it later means going through the view's GestureRecognizers.
                            this.OnClickConjCol("sloT5");
                        }),
                    });
                    this.sloT5ioEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT5");
                        }),
                    });
                    this.sloT5ioIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT5");
                        }),
                    });
                    this.sloT5ioRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT5");
                        }),
                    });

                    // Row tu; 8 of T5's 24.
                    this.sloT5tuAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT5");
                        }),
                    });
                    this.sloT5tuEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT5");
                        }),
                    });
                    this.sloT5tuIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT5");
                        }),
                    });
                    this.sloT5tuRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT5");
                        }),
                    });

                    // Row lu; 12 of 24 for T5.
                    this.sloT5luAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT5");
                        }),
                    });
                    this.sloT5luEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT5");
                        }),
                    });
                    this.sloT5luIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT5");
                        }),
                    });
                    this.sloT5luRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT5");
                        }),
                    });

                    // Row no; 16 of 24 for T5.
                    this.sloT5noAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT5");
                        }),
                    });
                    this.sloT5noEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT5");
                        }),
                    });
                    this.sloT5noIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT5");
                        }),
                    });
                    this.sloT5noRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT5");
                        }),
                    });

                    // Row vo; 20 of 24 for T5.
                    this.sloT5voAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT5");
                        }),
                    });
                    this.sloT5voEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT5");
                        }),
                    });
                    this.sloT5voIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT5");
                        }),
                    });
                    this.sloT5voRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT5");
                        }),
                    });

                    // Row lo finishes T5; sloT5loRre is its 24th view.
                    this.sloT5loAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT5");
                        }),
                    });
                    this.sloT5loEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT5");
                        }),
                    });
                    this.sloT5loIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT5");
                        }),
                    });
                    this.sloT5loRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT5");
                        }),
                    });
                    // The running total for T0 through T5, each run once, is 124 recognizers.
                    break;
                // T6 repeats the layout with sloT6 fields and "sloT6". Like every case, it only
                // adds recognizers and never clears a view's list, so what the views held before
                // the call is kept alongside the new entries.
                case "T6":
                    // Row io of T6 begins the case's 24 Adds.
                    this.sloT6ioAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            // Through this lambda the recognizer list of sloT6ioAre ends up
                            // referring back to the page. The page therefore stays reachable from
                            // that view for as long as the view keeps the recognizer.
                            this.OnClickConjCol("sloT6");
                        }),
                    });
                    this.sloT6ioEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT6");
                        }),
                    });
                    this.sloT6ioIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT6");
                        }),
                    });
                    this.sloT6ioRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT6");
                        }),
                    });

                    // Row tu; 8 of 24 for T6.
                    this.sloT6tuAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT6");
                        }),
                    });
                    this.sloT6tuEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT6");
                        }),
                    });
                    this.sloT6tuIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT6");
                        }),
                    });
                    this.sloT6tuRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT6");
                        }),
                    });

                    // Row lu; 12 of 24 for T6.
                    this.sloT6luAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT6");
                        }),
                    });
                    this.sloT6luEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT6");
                        }),
                    });
                    this.sloT6luIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT6");
                        }),
                    });
                    this.sloT6luRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT6");
                        }),
                    });

                    // Row no; 16 of 24 for T6.
                    this.sloT6noAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT6");
                        }),
                    });
                    this.sloT6noEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT6");
                        }),
                    });
                    this.sloT6noIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT6");
                        }),
                    });
                    this.sloT6noRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT6");
                        }),
                    });

                    // Row vo; 20 of 24 for T6.
                    this.sloT6voAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT6");
                        }),
                    });
                    this.sloT6voEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT6");
                        }),
                    });
                    this.sloT6voIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT6");
                        }),
                    });
                    this.sloT6voRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT6");
                        }),
                    });

                    // Row lo completes T6 with its last four views.
                    this.sloT6loAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT6");
                        }),
                    });
                    this.sloT6loEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT6");
                        }),
                    });
                    this.sloT6loIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT6");
                        }),
                    });
                    this.sloT6loRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT6");
                        }),
                    });
                    // With T0 through T6 each run once, the total is 148 recognizers.
                    break;
                // T7 is the last label whose digit carries over into the handler string, giving
                // "sloT7". Its grid has the same six rows and four endings as T1 through T6.
                case "T7":
                    // Row io of T7: four views, one recognizer each, all sending "sloT7".
                    this.sloT7ioAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            // As elsewhere, the call does not say which view was tapped. The
                            // handler receives "sloT7" whether the tap landed on sloT7ioEre or on
                            // any other of the 24 views in this case.
                            this.OnClickConjCol("sloT7");
                        }),
                    });
                    this.sloT7ioEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT7");
                        }),
                    });
                    this.sloT7ioIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT7");
                        }),
                    });
                    this.sloT7ioRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT7");
                        }),
                    });

                    // Row tu; 8 of 24 for T7.
                    this.sloT7tuAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT7");
                        }),
                    });
                    this.sloT7tuEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT7");
                        }),
                    });
                    this.sloT7tuIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT7");
                        }),
                    });
                    this.sloT7tuRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT7");
                        }),
                    });

                    // Row lu; 12 of 24 for T7.
                    this.sloT7luAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT7");
                        }),
                    });
                    this.sloT7luEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT7");
                        }),
                    });
                    this.sloT7luIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT7");
                        }),
                    });
                    this.sloT7luRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT7");
                        }),
                    });

                    // Row no; 16 of 24 for T7.
                    this.sloT7noAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT7");
                        }),
                    });
                    this.sloT7noEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT7");
                        }),
                    });
                    this.sloT7noIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT7");
                        }),
                    });
                    this.sloT7noRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT7");
                        }),
                    });

                    // Row vo; 20 of 24 for T7.
                    this.sloT7voAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT7");
                        }),
                    });
                    this.sloT7voEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT7");
                        }),
                    });
                    this.sloT7voIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT7");
                        }),
                    });
                    this.sloT7voRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT7");
                        }),
                    });

                    // Row lo ends T7's wiring with its final four views.
                    this.sloT7loAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT7");
                        }),
                    });
                    this.sloT7loEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT7");
                        }),
                    });
                    this.sloT7loIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT7");
                        }),
                    });
                    this.sloT7loRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT7");
                        }),
                    });
                    // With T0 through T7 each run once, 172 recognizers have been added, and one
                    // label remains.
                    break;
                // Unlike the T labels, this label does not match its grid prefix: "I1" wires the
                // sloT9 fields, and its lambdas send "sloT9". A caller has to pass "I1" to reach
                // this grid; passing "T9" matches no case and adds nothing.
                case "I1":
                    // Row io of the sloT9 grid, first of 24 Adds in this case.
                    this.sloT9ioAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            // The string is a literal, as it is in every lambda of this method.
                            // Nothing derives it from tense, so changing the label "I1" would leave
                            // "sloT9" in place here and in the 23 lambdas below.
                            this.OnClickConjCol("sloT9");
                        }),
                    });
                    // The second view of the row gets its own recognizer, which sends the same
                    // "sloT9" as the view above it.
                    this.sloT9ioEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT9");
                        }),
                    });
                    this.sloT9ioIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT9");
                        }),
                    });
                    this.sloT9ioRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT9");
                        }),
                    });

                    // Row tu; 8 of 24 for the sloT9 grid.
                    this.sloT9tuAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT9");
                        }),
                    });
                    this.sloT9tuEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT9");
                        }),
                    });
                    this.sloT9tuIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT9");
                        }),
                    });
                    this.sloT9tuRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT9");
                        }),
                    });

                    // Row lu; 12 of 24 for the sloT9 grid.
                    this.sloT9luAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT9");
                        }),
                    });
                    this.sloT9luEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT9");
                        }),
                    });
                    this.sloT9luIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT9");
                        }),
                    });
                    this.sloT9luRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT9");
                        }),
                    });

                    // Row no; 16 of 24 for the sloT9 grid.
                    this.sloT9noAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT9");
                        }),
                    });
                    this.sloT9noEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT9");
                        }),
                    });
                    this.sloT9noIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT9");
                        }),
                    });
                    this.sloT9noRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT9");
                        }),
                    });

                    // Row vo; 20 of 24 for the sloT9 grid.
                    this.sloT9voAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT9");
                        }),
                    });
                    this.sloT9voEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT9");
                        }),
                    });
                    this.sloT9voIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT9");
                        }),
                    });
                    this.sloT9voRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT9");
                        }),
                    });

                    // Row lo begins the last four Adds of the method.
                    this.sloT9loAre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT9");
                        }),
                    });
                    this.sloT9loEre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT9");
                        }),
                    });
                    this.sloT9loIre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.OnClickConjCol("sloT9");
                        }),
                    });
                    // sloT9loRre is the 24th and last view of the I1 grid. If each of the nine
                    // labels was passed once, the method has added 4 + 8 × 24 = 196 recognizers in
                    // total.
                    this.sloT9loRre.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            // This is the last lambda the method creates. Like the 195 others, it
                            // captures only this and a fixed string and runs only when its view is
                            // tapped.
                            this.OnClickConjCol("sloT9");
                        }),
                    });
                    // After this break, the method returns having touched only the cells of the
                    // one grid chosen by tense. Grids for other labels keep whatever recognizers
                    // they already had.
                    break;
            }
        }

    }
}
