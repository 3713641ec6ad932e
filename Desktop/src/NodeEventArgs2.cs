/*
 * Event argument that carries one DilutionOfPrecision, fixed at construction and returned by
 * GetRequest.
 */
using System;

internal sealed class NodeEventArgs2 : EventArgs
{
	private readonly DilutionOfPrecision _request;

	public NodeEventArgs2(DilutionOfPrecision request)
	{
		_request = request;
	}

	public DilutionOfPrecision GetRequest()
	{
		return _request;
	}
}
