using System;
using System.Collections.Generic;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.Shared.Core.Domain;

namespace Garvotor.Fenix.ClassicMode.Core.Domain
{
    /// <summary>
    /// One turn step: a normal step holds one question group, a crown step holds one group per
    /// category still to win. Exactly one If* callback runs; each returns this so they can be
    /// chained.
    /// </summary>
    public class Step
    {
        private readonly Type type;
        private readonly QuestionGroup questionGroup;
        private readonly Dictionary<Category, QuestionGroup> questionsByCategory;

        private Step(Type type, QuestionGroup questionGroup, Dictionary<Category, QuestionGroup> questionsByCategory)
        {
            this.type = type;
            this.questionGroup = questionGroup;
            this.questionsByCategory = questionsByCategory;
        }

        public static Step Normal(QuestionGroup questionGroup)
        {
            return new Step(Type.Normal, questionGroup, null);
        }

        public static Step Crown(Dictionary<Category, QuestionGroup> questionsByCategory)
        {
            return new Step(Type.Crown, default(QuestionGroup), questionsByCategory);
        }

        public Step IfNormal(Action<QuestionGroup> doSomething)
        {
            if (type == Type.Normal)
            {
                doSomething(questionGroup);
            }

            return this;
        }

        public Step IfCrown(Action<Dictionary<Category, QuestionGroup>> doSomething)
        {
            if (type == Type.Crown)
            {
                doSomething(questionsByCategory);
            }

            return this;
        }

        private enum Type
        {
            Normal,
            Crown
        }
    }
}
