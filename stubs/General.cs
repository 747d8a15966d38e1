// Stand-in for the host's Jalmenex.General library, which is not to be had: a small working
// replacement with what the plug-in calls of it (results, the system image names).
using Jalmenex.ProgrammableRelay;
using Jalmenex.ProgrammableRelay.LowLevelStructures.ProjectStructures;

namespace Jalmenex.General {
	/// <summary>Outcome of an operation: success, or failure with its error messages.</summary>
	public class Result {
		protected Result(bool isSuccess, IReadOnlyList<string> errors) {
			IsSuccess = isSuccess;
			Errors = errors;
		}

		public bool IsSuccess { get; }

		public IReadOnlyList<string> Errors { get; }

		public static Result Success() => new(true, Array.Empty<string>());

		public static Result Failure() => new(false, Array.Empty<string>());

		public static Result Failure(string error) => new(false, new[] { error });
	}

	/// <summary>Outcome carrying a value; on a failure <see cref="Value"/> is the type's default.</summary>
	public sealed class Result<T> : Result {
		private Result(bool isSuccess, T value, IReadOnlyList<string> errors)
			: base(isSuccess, errors) {
			Value = value;
		}

		public T Value { get; }

		public static Result<T> Success(T value) => new(true, value, Array.Empty<string>());

		public static new Result<T> Failure() => new(false, default!, Array.Empty<string>());

		public static new Result<T> Failure(string error) => new(false, default!, new[] { error });
	}

	/// <summary>Icons the host shows beside a message.</summary>
	public enum JalmenexSystemImages {
		Exclamation
	}
}

namespace Jalmenex.General.Interfaces {
	/// <summary>Something that yields the relay program's variable.</summary>
	public interface IVariableStorage {
		IRealVariable GetVariable(ProgramCode program);
	}
}
