/*
 * Callback contract that receives provider, channel, UTC start time and URL on finish.
 */
using BaseTypes;

using System;

namespace Providers.CydanorBase
{

    public interface IGetUrlBaseCommandResult
    {
        void IGetUrlBaseCommandResult_OnFinish(Provider prov, Channel Channel, DateTime UtcStartTime, string url);
    }

} // namespace Providers.CydanorBase
