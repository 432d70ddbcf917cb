/*
 * Decides, from the answers held by SrvClient, whether the user may move on, has passed, has
 * finished, or must take an extra round. tryAgain and bonusBlocks are static state shared by every
 * call. NewLesson clears them, ValidateTryAgain sets them after the main ticket, and the other
 * methods read them through TryAgain and BonusBlocks. When TryAgain is set, the checks look only
 * at TicketBonus questions in the bonus blocks; otherwise they look at the main ticket.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NetExamClient.Service;
using Forward.Toolkit;

namespace NetExamClient
{
    public class LessonUtility
    {
        private static List<int> bonusBlocks = new List<int>();

        private static bool tryAgain;

        public static void NewLesson()
        {
            tryAgain = false;
            bonusBlocks.Clear();
        }

        public static bool TryAgain
        {
            get
            {
                return tryAgain;
            }
        }

        /// <summary>
        /// Returns the live list, so changes made by a caller affect later checks.
        /// </summary>
        public static List<int> BonusBlocks
        {
            get
            {
                return bonusBlocks;
            }
        }

        /// <summary>
        /// Counts errors only among questions that already have a selection, then applies the same
        /// limits as IsCorrect.
        /// </summary>
        public static bool CanNext()
        {
            if (SrvClient.ClientInfo == null)
            {
                return false;
            }

            if (SrvClient.ClientInfo.AllowAnswerAllQuestion)
            {
                return true;
            }

            IEnumerable<NetExamClient.NetExamSrvClient.QuestionContract> answered = null;
            if (LessonUtility.TryAgain)
            {
                answered = SrvClient.TicketBonus.Questions.Where(q => LessonUtility.BonusBlocks.Contains(q.BlockNum) && q.Answers.Any(a => a.IsUserSelected));
            }
            else
            {
                answered = SrvClient.Ticket.Questions.Where(q => q.Answers.Any(a => a.IsUserSelected));
            }

            int errorCount = 0;
            List<int> blockNumErrors = new List<int>();
            foreach (var question in answered)
            {
                if (!question.IsAnswersCorrected)
                {
                    if (SrvClient.ClientInfo.TestProcedure == NetExamClient.NetExamSrvClient.TestProcedure.p_new)
                    {
                        // One entry per wrong question, so with errorCount 2 both index 0 and
                        // index 1 exist when read below.
                        blockNumErrors.Add(question.BlockNum);
                    }
                    errorCount++;
                }
            } 

            if (LessonUtility.TryAgain)
            {
                // Доп. тур
                return errorCount == 0;
            }
            else
            {
                if (SrvClient.ClientInfo.TestProcedure == NetExamClient.NetExamSrvClient.TestProcedure.p_new)
                {
                    if (errorCount < 2)
                    {
                        return true;
                    }
                    // The new procedure (p_new) allows two errors only when they fall in different blocks, e.g.
                    // blocks 3 and 7 pass, two in block 3 fail.
                    return (errorCount == 2) && (blockNumErrors[0] != blockNumErrors[1]);
                }
                else
                {
                    // A missing ErrorCount means no limit; with a limit of 2, three errors return
                    // false.
                    return !SrvClient.ClientInfo.ErrorCount.HasValue || errorCount <= SrvClient.ClientInfo.ErrorCount;
                }
            }
        }

        /// <summary>
        /// Unlike CanNext, counts every question in scope, answered or not.
        /// </summary>
        public static bool IsCorrect()
        {
            IEnumerable<NetExamClient.NetExamSrvClient.QuestionContract> questions = null;
            if (SrvClient.ClientInfo == null || (SrvClient.Ticket == null && SrvClient.TicketBonus == null))
            {
                return false;
            }

            if (LessonUtility.TryAgain)
            {
                questions = SrvClient.TicketBonus.Questions.Where(q => LessonUtility.BonusBlocks.Contains(q.BlockNum));
            }
            else
            {
                questions = SrvClient.Ticket.Questions;
            }

            int errorCount = questions.Count(q => !q.IsAnswersCorrected);

            if (LessonUtility.TryAgain)
            {
                // Доп. тур
                return errorCount == 0;
            }
            else
            {
                if (SrvClient.ClientInfo.TestProcedure == NetExamClient.NetExamSrvClient.TestProcedure.p_new)
                {
                    // The new procedure (p_new) passes the main ticket only with no errors; one or two errors lead to
                    // the extra round instead.
                    return errorCount == 0;
                }
                return !SrvClient.ClientInfo.ErrorCount.HasValue || errorCount <= SrvClient.ClientInfo.ErrorCount;
            }
            
        }

        /// <summary>
        /// Only for p_new, with both tickets loaded, no bonus question committed and no extra round
        /// already running.
        /// </summary>
        public static void ValidateTryAgain()
        {
            if (SrvClient.ClientInfo == null)
            {
                return;
            }
            
            if (SrvClient.Ticket != null && SrvClient.TicketBonus != null && SrvClient.ClientInfo.TestProcedure == NetExamClient.NetExamSrvClient.TestProcedure.p_new)
            {
                if (SrvClient.TicketBonus.Questions.Count(q => q.IsUserCommited) == 0 && !tryAgain)
                {
                    bonusBlocks.Clear();
                    // A question counts as wrong if some correct answer is unselected or some
                    // selected answer is incorrect, e.g. correct {A} with {A,B} selected: 1
                    // correct-selected vs 2 selected.
                    var errors = SrvClient.Ticket.Questions.Where(q => q.Answers.Count(a => a.IsCorrect) != q.Answers.Count(a => a.IsCorrect && a.IsUserSelected)
                                                                      || q.Answers.Count(a => a.IsCorrect && a.IsUserSelected) != q.Answers.Count(a => a.IsUserSelected))
                                                     .ToList();

                    if (errors.Count() == 2)
                    {
                        // Two errors in the same block set tryAgain false and leave bonusBlocks
                        // empty.
                        tryAgain = errors[0].BlockNum != errors[1].BlockNum;
                        if (tryAgain)
                        {
                            foreach (var error in errors)
                            {
                                bonusBlocks.Add(error.BlockNum);
                            }
                        }
                    }
                    else if (errors.Count == 1)
                    {
                        tryAgain = true;
                        bonusBlocks.Add(errors.First().BlockNum);
                    }
                    // Zero or three or more errors return here with tryAgain false and bonusBlocks
                    // empty.
                    return;
                }
            }

            // Every other case clears tryAgain, including a repeat call during the extra round or
            // after a bonus question is committed, and bonusBlocks is left unchanged.
            tryAgain = false;
        }

        /// <summary>
        /// True once every question in scope has at least one selected answer.
        /// </summary>
        public static bool IsEnd()
        {
            return TryAgain ? SrvClient.TicketBonus.Questions.Where(q => bonusBlocks.Contains(q.BlockNum)).Count(q => !q.Answers.Any(a => a.IsUserSelected)) == 0
                            : SrvClient.Ticket.Questions.Count(q => !q.Answers.Any(a => a.IsUserSelected)) == 0;
        }
    }
}
