using System.Collections.Generic;
using MELDADEX.APP.BO;

namespace MELDADEX.APP.Forms
{
    /// <summary>
    /// What a module sees of the module manager.
    /// </summary>
    public interface IModuleManager
    {
        IMDIController Controller { get; }
    }

    /// <summary>
    /// A loaded module; Execute carries out one of its commands.
    /// </summary>
    public interface IModuleContext
    {
        void Execute(string command, string param, object owner);
    }

    /// <summary>
    /// Describes a module: the key it is listed under, its number and its title.
    /// </summary>
    public class ModuleDescriptor
    {
        public ModuleDescriptor(int key, int number, string title)
        {
            Key = key;
            Number = number;
            Title = title;
        }

        public int Key { get; private set; }
        public int Number { get; private set; }
        public string Title { get; private set; }
    }

    public interface IModuleBuilder
    {
        ModuleDescriptor Descriptor { get; }
        ModuleContextBase GetModule(IModuleManager manager, object param);
    }

    /// <summary>
    /// The builder of the application core: it also makes the business context.
    /// </summary>
    public interface IModuleBuilderCore : IModuleBuilder
    {
        IBusinessContext GetContext(string[] args);
    }

    public interface ILookupable
    {
    }

    public interface ILookupFormRule
    {
    }

    public interface IApplicationManager
    {
    }

    public abstract class ModuleContextBase : IModuleContext
    {
        protected ModuleContextBase(IModuleManager manager, ModuleDescriptor descriptor)
        {
            Manager = manager;
            Descriptor = descriptor;
        }

        public IModuleManager Manager { get; private set; }
        public ModuleDescriptor Descriptor { get; private set; }

        public virtual bool Validate()
        {
            return true;
        }

        public virtual ModuleAppBase[] GetApplications()
        {
            return null;
        }

        public virtual void Initialize()
        {
        }

        public virtual void Close()
        {
        }

        public virtual void Clear()
        {
        }

        public virtual ILookupable LookupTable(string table, int subtype, ILookupFormRule rule, string code)
        {
            return null;
        }

        public abstract void Execute(string command, string param, object owner);
    }

    /// <summary>
    /// An application that a module offers; extensions join the main application of the same number.
    /// </summary>
    public abstract class ModuleAppBase
    {
        protected ModuleAppBase(int number)
        {
            Number = number;
        }

        public int Number { get; private set; }
    }

    public class ModuleAppMainBase : ModuleAppBase
    {
        private List<ModuleAppExtBase> _extensions = new List<ModuleAppExtBase>();

        public ModuleAppMainBase(int number) : base(number)
        {
        }

        public void AddExtension(ModuleAppExtBase extension)
        {
            if (extension != null) _extensions.Add(extension);
        }
    }

    public class ModuleAppExtBase : ModuleAppBase
    {
        public ModuleAppExtBase(int number) : base(number)
        {
        }
    }

    public class LookupFormManager
    {
        public LookupFormManager(IModuleManager manager)
        {
        }
    }

    public class CardFormManager
    {
        public CardFormManager(IModuleManager manager)
        {
        }
    }

    public class FormSettings
    {
        public FormSettings(IModuleManager manager)
        {
        }
    }

    /// <summary>
    /// Builds the application menu from the applications that the modules offer.
    /// </summary>
    public class ApplicationMenuBuilder : IApplicationManager
    {
        public ApplicationMenuBuilder(IModuleManager manager, SortedList<int, ModuleAppMainBase> applications)
        {
        }
    }
}
