/*
 * Keeps a progress reporter and raises table-created and table-error events through two protected
 * helpers, which do nothing when no handler is attached.
 */
using System.Linq.Expressions;
namespace LantaBex.Common.Data {
	public partial class CreateTables : IShowProgress {
		private IShowProgress progressReporter;

		public event CreatingTableEventHandler CreateTableEvent;
		public event CreatingTableErrorEventHandler CreateTableErrorEvent;

		public CreateTables(IShowProgress progressor) {
			progressReporter = progressor;
		}

		protected void OnCreateTable(CreatingTableEventArg e) {
			// The event field stays null until a handler is attached, so invoking it without this
			// check would throw.
			if (CreateTableEvent != null) {
				CreateTableEvent.Invoke(this, e);
			}
		}

		protected void OnCreateTableError(CreatingTableErrorEventArg creatingTableErrorEventArg) {
			if (CreateTableErrorEvent != null) {
				CreateTableErrorEvent.Invoke(this, creatingTableErrorEventArg);
			}
		}
	}
}
