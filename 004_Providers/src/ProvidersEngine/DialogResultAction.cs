/*
 * Links dialog-result handlers into a singly linked chain: each node forwards the result to its
 * predecessor, and a whole chain can be spliced in behind any node.
 */
using System;

namespace ProvidersEngine
{
    public class DialogResultAction
    {
        protected DialogResultAction _PreviousAction;

        public DialogResultAction(DialogResultAction a)
        {
            _PreviousAction = a;
        }

        public virtual void Action(bool result)
        {
            if (_PreviousAction!= null)
                _PreviousAction.Action(result);
        }

        private DialogResultAction GetLast(DialogResultAction a)
        {
            for (; a._PreviousAction != null; a = a._PreviousAction) {};
            return a;
        }

        public void ApplyActionChain(DialogResultAction a)
        {
            if (a == null) return;

            // Splices chain a in behind this node: its tail takes over the old predecessor, so
            // nothing already linked is lost.
            GetLast(a)._PreviousAction = _PreviousAction;
            _PreviousAction = a;
        }
    }
}
