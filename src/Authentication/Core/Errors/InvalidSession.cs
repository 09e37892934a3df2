/*
 * Marker exception that carries no extra data.
 */
using System;

namespace Garvotor.Fenix.Authentication.Core.Errors
{
    public class InvalidSession : Exception
    {
    }
}
