/*
 * Dispatches text commands of the form callback@method@json to public methods of an owner object
 * by reflection. It returns the reply as a pair of callback name and JSON. HandleMessage splits
 * the command, binds each parameter by name from the JSON "args" member, invokes the method and
 * serializes the result with a status code. Failures map to status codes unless the caller asks
 * for exceptions instead. Callbacks starting with the promise prefix get no reply on success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json.Linq;
using System.Reflection;
using System.Collections;
using System.Runtime.ExceptionServices;

internal sealed class RemoteCallHandler<T0, T1> {
	/// <summary>
	/// Static, so it is shared by every handler of the same closed T0/T1 type. ErrorHandler pushes
	/// onto it, and HandleMessage pops from it.
	/// </summary>
	static Stack<String> lastException = new Stack<String>();
	private static readonly char[] Separator = { '@' };
	private static readonly string PromisePrefix = StringResolver.GetString(1490401689);
	/// <summary>
	/// Error routes every serializer error through ErrorHandler, which throws, so no bad member is
	/// silently skipped.
	/// </summary>
	private static readonly JsonSerializerSettings SerializerSettings = new JsonSerializerSettings {
		Error = ErrorHandler,
		ContractResolver = new AttributeFilterHost(),
		MaxDepth = 128,
		Converters = new List<JsonConverter> { new ResultParser(), new NumericConverter() }
	};
	private readonly T0 _owner;
	private readonly ResponseSink<T1> _return;

	public RemoteCallHandler(T0 owner, ResponseSink<T1> returnType) {
		_owner = owner;
		_return = returnType;
	}
	public Tuple<string, string> CreateResponse(T1 res) {
		var response = JsonConvert.SerializeObject(new ValueResult<T1, ResultCode2>(res, ResultCode2.Success), SerializerSettings);
		return new Tuple<string, string>(_return.GetCallbackMethodName(default(T1)), response);
	}

	public string ExtractPayload(string resultOrException) {
		// A limit of 3 keeps any '@' inside the JSON in the last part. A string with no '@' throws
		// IndexOutOfRangeException here.
		var jsonResult = resultOrException.Split(Separator, 3)[1];
		return jsonResult;
	}

	public T ReadValue<T>(string message, string key) {
		// Reads key from the "args" object of the third segment; malformed input throws straight
		// to the caller, with no status mapping.
		var args = JsonConvert.DeserializeObject<IDictionary<string, JToken>>(SplitAtAts(message)[2], SerializerSettings)["args"];
		return args.Value<T>(key);
	}

	public Tuple<string, string> HandleMessage(string dataAndCallbackInfo, bool throwOnInvalidInvocation) {
		string[] parts;
		try {
			// For "cb@Add@{"args":{"a":1}}" the parts are "cb", "Add" and the JSON; fewer than two
			// '@' throw InvalidValueException.
			parts = SplitAtAts(dataAndCallbackInfo);
		} catch (XElementSerializer.InvalidValueException e) {
			if (throwOnInvalidInvocation)
				throw;
			var responseData = new ValueResult<T1, ResultCode2>(_return.GetError(e),
				ResultCode2.InvalidArgument);
			return new Tuple<string, string>(_return.GetCallbackMethodName(default(T1)),
				JsonConvert.SerializeObject(responseData, SerializerSettings));
		}

		var callbackName = parts[0];
		var methodInfo = parts[1];
		var jsonResults = parts[2];
		var expectResponse = false;

		ResultCode2 status;
		object result;
		try {
			var parsedJson = JsonConvert.DeserializeObject(jsonResults, SerializerSettings) as IDictionary<string, JToken>;
			// Set only after parsing succeeds. If parsing throws, this stays false and the error
			// reply goes to callbackName.
			expectResponse = callbackName.StartsWith(PromisePrefix);
			result = InvokeMethod(methodInfo, parsedJson["args"]);
			status = ResultCode2.Success;
		} catch (Exception e) {
			if (throwOnInvalidInvocation)
				throw;
			if (e is MethodNotFoundException) {
				status = ResultCode2.MethodNotFound;
			} else if (e is XElementSerializer.MissingElementException) {
				status = ResultCode2.MissingArgument;
			} else if (e is XElementSerializer.InvalidValueException) {
				status = ResultCode2.InvalidArgument;
			} else {
				status = ResultCode2.Failure;
			}
			result = _return.GetError(e);
		}
		string jsonResult = string.Empty;
		try {
			jsonResult = JsonConvert.SerializeObject(new ValueResult<object, ResultCode2>(result, status), SerializerSettings);
		} catch (Exception e) {
			if (throwOnInvalidInvocation)
				throw;
			// Prefers the message ErrorHandler recorded over the wrapping exception; only one
			// entry is popped.
			Object error = lastException.Any() ? lastException.Pop() : e;
			var responseData = new ValueResult<T1, ResultCode2>(_return.GetError(error), ResultCode2.Failure);
			return new Tuple<string, string>(_return.GetCallbackMethodName(default(T1)),
				JsonConvert.SerializeObject(responseData, SerializerSettings));
		}

		// A successful promise call returns null; a failed one replies on the name given for
		// default(T1).
		if (expectResponse) {
			if (status != ResultCode2.Success)
				return new Tuple<string, string>(_return.GetCallbackMethodName(default(T1)), jsonResult);
			return null;
		}

		return new Tuple<string, string>(callbackName, jsonResult);
	}

	/// <summary>
	/// Records each error on lastException, then throws a generic Exception carrying the type name
	/// and message, aborting the serializer call.
	/// </summary>
	static void ErrorHandler(object sender, ErrorEventArgs e) {
		if (e.ErrorContext.Error is OutOfMemoryException) {
			e.ErrorContext.Handled = false;
		}
		lastException.Push(e.ErrorContext.Error.GetType().Name + ": " + e.ErrorContext.Error.Message);
		throw new Exception("Error: " + e.ErrorContext.Error.GetType().Name + ": " + e.ErrorContext.Error.Message);
	}

	static string[] SplitAtAts(string command) {
		string[] result = command.Split(Separator, 3);
		if (result.Length != 3)
			throw new XElementSerializer.InvalidValueException("Json structure incorrect: " + command);

		return result;
	}

	/// <summary>
	/// GetMethod finds only public methods by name; several overloads of one name make it throw
	/// AmbiguousMatchException, reported as Failure.
	/// </summary>
	internal object InvokeMethod(string methodName, JToken parsedJson) {
		var owner = _owner;
		var parameters = new List<Object>();
		var methodInfo = owner.GetType().GetMethod(methodName);
		if (methodInfo == null) {
			throw new MethodNotFoundException("There is no method with " + methodName);
		}
		var jsonSerializer = JsonSerializer.Create(SerializerSettings);
		foreach (var param in methodInfo.GetParameters()) {
			// Binding is by parameter name, so JSON member order does not matter and extra members
			// are ignored.
			var fromJson = parsedJson[param.Name];
			if (fromJson != null) {
				try {
					parameters.Add((Object)fromJson.ToObject(param.ParameterType, jsonSerializer));
				} catch (Exception e) {
					// Conversion failures become InvalidValueException, which HandleMessage
					// reports as InvalidArgument.
					throw new XElementSerializer.InvalidValueException(string.Format("problem converting '{0}' to object of type {1}: {2}", fromJson, param.ParameterType, e.Message));
				}
			} else if (param.HasDefaultValue) {
				parameters.Add(param.DefaultValue);
			} else {
				throw new XElementSerializer.MissingElementException("No value given for " + methodName + " in parameter " + param.Name);
			}
		}
		try {
			return methodInfo.Invoke(owner, parameters.ToArray());
		} catch (TargetInvocationException e) {
			if (e.InnerException == null) {
				throw;
			}
			// Rethrows the method's own exception with its original stack trace, so HandleMessage
			// maps its real type to a status.
			var edi = ExceptionDispatchInfo.Capture(e.InnerException);
			if (edi != null) {
				edi.Throw();
			}
			throw;
		}
	}
}
