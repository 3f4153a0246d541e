using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;

namespace Peltatro.Badger.Vhdl.Statements
{
    /// <summary>
    /// Represents a collection of sequential VHDL statements
    /// </summary>
    public class StatementCollection : SequentialStatement, IStatementCollection
    {
        /// <summary>
        /// Gets the number of statements in this collection
        /// </summary>
        public int Count
        {
            // Count covers statements only, not comments.
            get { return statements.Count; }
        }

        #region Constructors

        /// <summary>
        /// Creates a new instance of StatementCollection.
        /// </summary>

        public StatementCollection()
        {

        }

        #endregion
    

        /// <summary>
        /// Copies the statements of this collection into
        /// the supplied statement collection
        /// </summary>
        /// <param name="target"></param>
        public void CopyTo(StatementCollection target)
        {
            // CopyTo adds the same statement objects, so both collections then share them.
            foreach (SequentialStatement stmt in statements)
                target.Add(stmt);
        }


        /// <summary>
        /// Inserts a statement into the beginning of the collection
        /// </summary>
        /// <param name="statement"></param>
        public void InsertFirst(SequentialStatement statement)
        {
            // Insert(0) and InsertAt keep the order of the statements after the insertion point.
            // InsertAt throws if the index is outside 0 to Count.
            statements.Insert(0, statement);
        }

        /// <summary>
        /// Inserts a statement at the supplied index
        /// </summary>
        /// <param name="index"></param>
        /// <param name="statement"></param>
        public void InsertAt(int index, SequentialStatement statement)
        {
            statements.Insert(index, statement);
        }

        /// <summary>
        /// Adds a new statement to the collection.
        /// </summary>
        /// <param name="statement"></param>
        public void Add(SequentialStatement statement)
        {
            statements.Add(statement);
        }

        /// <summary>
        /// Removes a statement from the collection if it can be found.
        /// </summary>
        /// <param name="statement"></param>
        public void Remove(SequentialStatement statement)
        {
            // Only the first equal statement is removed, and a missing statement is ignored
            // without an error.
            if (statements.Contains(statement))
            {
                statements.Remove(statement);
            }
        }

        /// <summary>
        /// Adds a comment that is written before the statements of the collection
        /// </summary>
        /// <param name="comment">The text to add as comment</param>
        public void AddComment(string comment)
        {
            comments.Add(comment);
        }

        /// <summary>
        /// Adds a multi-line comment that is written before the statements of the collection. 
        /// Each string in the array will be declared on one line.
        /// </summary>
        /// <param name="multiLineComment"></param>
        public void AddComment(string[] multiLineComment)
        {
            // A null array throws here, while an empty array adds nothing.
            for (int i = 0; i < multiLineComment.Length;i++)
                    comments.Add(multiLineComment[i]);
        }


        /// <summary>
        /// Resolves the statement collection
        /// </summary>
        /// <param name="process"></param>
        /// <param name="statements"></param>
        public override void Resolve(Entity entity, Process process, StatementCollection statements)
        {
            // The outer statements collection, not this one, is passed on, so nested statements
            // resolve against their enclosing context.
            for (int i = 0; i < this.statements.Count; i++)
                this.statements[i].Resolve(entity, process, statements);
        }


        /// <summary>
        /// Verifies each collected statement
        /// </summary>
        /// <param name="messages"></param>
        public override void Verify(ref List<VerifyMessage> messages)
        {
            foreach (SequentialStatement stmt in statements)
                stmt.Verify(ref messages);
        }


        /// <summary>
        /// Writes the statement collection to output.
        /// </summary>
        /// <param name="writer"></param>
        public override void Write(IndentedTextWriter writer)
        {
            // All comments are written before any statement, whatever order AddComment and Add
            // were called in.
            foreach (string comment in comments)
                writer.WriteLine("-- " + comment);

            foreach (SequentialStatement stmt in statements)
                stmt.Write(writer);
        }



        private List<SequentialStatement> statements = new List<SequentialStatement>();
        private List<string> comments = new List<string>();
    }
}
