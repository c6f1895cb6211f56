/*
 * Marker interface for widgets, which only require DoDataExchange.
 */
using System;
using PriveLio;
using UnityEngine;
using Object = UnityEngine.Object;

public interface IWidget : IHandlerBase
{
}
