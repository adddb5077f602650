// The framework's context is also named by its short name, CoreContext (CoreContext.CoreContextManager.Logger), in files that import CCube.Core.Common.
global using CoreContext = CCube.Core.Common.CoreContext;
