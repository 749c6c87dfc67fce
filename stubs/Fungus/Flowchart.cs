// Stand-in for Fungus.Flowchart: no dialogue engine; an executed block ends on the next frame, raising OnCustsceneEnd.
using UnityEngine;
using UnityEngine.Events;

namespace Fungus
{
    /// <summary>The game's enums and interfaces for Fungus live in src/Fungus; this adds only the component.</summary>
    public class Flowchart : MonoBehaviour
    {
        /// <summary>The game's own addition: raised when the played cutscene block ends.</summary>
        public UnityEvent OnCustsceneEnd = new UnityEvent();

        private string _executingBlock;

        /// <summary>Starts the named block; it ends on the next frame (listeners added right after still hear it).</summary>
        public bool ExecuteBlock(string blockName)
        {
            if (_executingBlock != null)
            {
                return false;
            }
            _executingBlock = blockName ?? string.Empty;
            return true;
        }

        public bool HasExecutingBlocks()
        {
            return _executingBlock != null;
        }

        public void StopAllBlocks()
        {
            _executingBlock = null;
        }

        private void Update()
        {
            if (_executingBlock == null)
            {
                return;
            }
            _executingBlock = null;
            OnCustsceneEnd.Invoke();
        }
    }
}
