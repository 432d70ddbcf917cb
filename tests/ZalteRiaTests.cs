/*
 * Tests the server-side WCF contracts, the client-side NetExamSrvClient contracts, the
 * TestProcedureUtil mapping and Logger in-process; ProgramRunner is used only for a temp
 * directory. Most tests build questions with Question, change selection flags and then read
 * derived properties such as IsAnswered, IsAnswerCorrect, BlockNum and ErrorCount.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using ZalteRia;
using ZalteRia.WCF;
using TicketContract = ZalteRia.WCF.TicketContract;
using Xunit;
using Legacy = ZalteRia.Legacy;
using SrvClient = NetExamClient.NetExamSrvClient;

namespace NetExam.Tests
{
    public class ZalteRiaTests
    {
        /// <summary>
        /// Answers are numbered 1 to answers, and IsCorrect is true only where Num equals correct;
        /// correct 2 with three answers gives false, true, false.
        /// </summary>
        private static QuestionContract Question(Guid id, int num, int correct, int answers = 3)
        {
            var question = new QuestionContract { Id = id, Num = num };
            for (var i = 1; i <= answers; i++)
                question.Answers.Add(new AnswerContract { Num = i, QuestionId = id, IsCorrect = i == correct });
            return question;
        }

        [Fact]
        public void QuestionKeepsOneSelectedAnswerAndNotifies()
        {
            var question = Question(Guid.NewGuid(), 1, correct: 2);
            var changed = new System.Collections.Generic.List<string>();
            // The list records property names in the order they are raised.
            question.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            question.Answers[0].IsUserSelected = true;
            Assert.True(question.IsAnswered);
            Assert.False(question.IsAnswerCorrect);

            // Selecting answer 2 must clear answer 1, and each selection raises IsAnswered and
            // then IsAnswerCorrect, which gives the four names checked below.
            question.Answers[1].IsUserSelected = true;
            Assert.Equal(new[] { false, true, false }, question.Answers.Select(a => a.IsUserSelected));
            Assert.True(question.IsAnswerCorrect);
            Assert.Equal(new[] { "IsAnswered", "IsAnswerCorrect", "IsAnswered", "IsAnswerCorrect" }, changed);

            // An answer added later is followed too.
            question.Answers.Add(new AnswerContract { Num = 4 });
            // Answer 4 has no QuestionId, yet selecting it still clears answer 2.
            question.Answers[3].IsUserSelected = true;
            Assert.False(question.Answers[1].IsUserSelected);
        }

        /// <summary>
        /// The cases fit blocks of five counted from 1: Num 5 is in block 1 and Num 6 is in block
        /// 2.
        /// </summary>
        [Theory]
        [InlineData(5, 1)]
        [InlineData(6, 2)]
        public void BlockNumGroupsFiveQuestions(int num, int block)
        {
            Assert.Equal(block, new QuestionContract { Num = num }.BlockNum);
        }

        [Fact]
        public void BlockNumOutOfRangeThrows()
        {
            // Assert.Throws needs the exact type Exception. The server contract rejects 0 and 151,
            // while the client contract accepts 20 (block 4) and rejects 21.
            Assert.Throws<Exception>(() => new QuestionContract { Num = 0 }.BlockNum);
            Assert.Throws<Exception>(() => new QuestionContract { Num = 151 }.BlockNum);
            Assert.Equal(4, new SrvClient.QuestionContract { Num = 20 }.BlockNum);
            Assert.Throws<Exception>(() => new SrvClient.QuestionContract { Num = 21 }.BlockNum);
        }

        [Fact]
        public void TicketAcceptsAnswersAndCountsErrors()
        {
            var first = Guid.NewGuid();
            var second = Guid.NewGuid();
            var ticket = new TicketContract();
            ticket.Questions.Add(Question(first, 1, correct: 1));
            ticket.Questions.Add(Question(second, 2, correct: 3));
            // With nothing selected, both questions count as errors.
            Assert.Equal(2, ticket.ErrorCount);

            // AcceptAnswer finds the answer by QuestionId and Num and marks it selected, which
            // fixes the second question and leaves one error; an unknown QuestionId must throw
            // InvalidOperationException.
            ticket.AcceptAnswer(new[] { new AnswerContract { QuestionId = second, Num = 3, IsUserSelected = true } });
            Assert.True(ticket.Questions[1].Answers[2].IsUserSelected);
            Assert.Equal(1, ticket.ErrorCount);

            Assert.Throws<InvalidOperationException>(() => ticket.AcceptAnswer(new[] { new AnswerContract { QuestionId = Guid.NewGuid(), Num = 1 } }));
        }

        [Fact]
        public void ClientSideContractsCountCorrectAnswers()
        {
            var question = new SrvClient.QuestionContract();
            question.Answers.Add(new SrvClient.AnswerContract { Num = 1, IsCorrect = true });
            question.Answers.Add(new SrvClient.AnswerContract { Num = 2, IsCorrect = false, IsUserSelected = true });
            // False while only the wrong answer is selected, and true once the correct answer is
            // selected as well.
            Assert.False(question.IsAnswersCorrected);
            question.Answers[0].IsUserSelected = true;
            Assert.True(question.IsAnswersCorrected);

            var ticket = new SrvClient.TicketContract();
            ticket.Questions.Add(question);
            ticket.Questions.Add(new SrvClient.QuestionContract());
            // The first question is correct, so the one error is the empty second question.
            Assert.Equal(1, ticket.ErrorCount);
        }

        [Fact]
        public void ClientInfoCategoryNoneIsErased()
        {
            // The category "none" reads back as an empty string and any other name is kept; the
            // server ClientInfo's ToString must contain a "Name=...;" pair.
            Assert.Equal(string.Empty, new SrvClient.ClientInfo { CategoryName = "none" }.CategoryName);
            Assert.Equal("B", new SrvClient.ClientInfo { CategoryName = "B" }.CategoryName);
            Assert.Contains("Name=Ivanov;", new ClientInfo { Name = "Ivanov" }.ToString());
        }

        [Fact]
        public void TestProcedureUtilMapsBothWays()
        {
            // The forward map is keyed by a test type and a bool and yields a legacy procedure;
            // the reverse map must hold exactly 7 entries.
            Assert.Equal(Legacy.ETestProcedures.p_new, TestProcedureUtil.TestTypeAndMethodicToTestProcedureDictionary[Tuple.Create(ETestTypes.t_methods, true)]);
            Assert.Equal(Legacy.ETestProcedures.p_internal_exam_old, TestProcedureUtil.TestTypeAndMethodicToTestProcedureDictionary[Tuple.Create(ETestTypes.t_inner_exam, false)]);
            Assert.Equal(ETestTypes.t_custom, TestProcedureUtil.TestProcedureToTestTypeDictionary[Legacy.ETestProcedures.p_dopog]);
            Assert.Equal(7, TestProcedureUtil.TestProcedureToTestTypeDictionary.Count);
        }

        [Fact]
        public void LoggerWritesEachNewLineOnce()
        {
            var path = Path.Combine(ProgramRunner.TempDir(), "trace.log");
            var logger = new Logger(path);
            // "first" is written twice in a row but must appear once, and Flush is called before
            // the file is read.
            logger.WriteLine("first");
            logger.WriteLine("first");
            logger.WriteLine("second");
            logger.Flush();

            string text;
            // FileShare.ReadWrite lets the test read while the logger, which is never disposed,
            // may still have the file open.
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                text = new StreamReader(stream).ReadToEnd();
            // Lines ending in " first" are counted with or without a trailing \r, so both \n and
            // \r\n line endings pass.
            Assert.Equal(1, text.Split('\n').Count(l => l.EndsWith(" first") || l.EndsWith(" first\r")));
            Assert.Contains(" second", text);
        }
    }
}
