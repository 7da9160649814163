/*
 * Empty message whose broadcast makes each live SingleInstanceProvider dispose itself.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Library.Wpf.Utils;

public class CleanupSingleInstanceProviderMessage : MessageBase;
